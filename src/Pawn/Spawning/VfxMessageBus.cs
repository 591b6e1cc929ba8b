/*
 * Static event hub through which gameplay code requests visual effects. A caller raises an event
 * with a position and rotation, and whatever listener is subscribed spawns the effect there. Each
 * event has one matching Invoke method, and its null-conditional call means nothing happens when
 * no listener is subscribed. Handlers run synchronously inside the Invoke call, in subscription
 * order. A handler that throws stops the later handlers and passes the exception to the caller.
 */
using System;
using UnityEngine;

namespace Pawn.Spawning
{
    public static class VfxMessageBus
    {
        #region Laser Muzzle
        /// <summary>
        /// Muzzle and hit events come in pairs for each weapon. Both carry only where the effect
        /// appears and how it is turned, so size and lifetime are up to the handler.
        /// </summary>
        public static event Action<Vector3, Quaternion> SpawnLaserMuzzle;

        public static void InvokeSpawnLaserMuzzle(Vector3 position, Quaternion rotation)
        {
            SpawnLaserMuzzle?.Invoke(position, rotation);
        }
        #endregion

        #region Laser Hit
        public static event Action<Vector3, Quaternion> SpawnLaserHit;

        public static void InvokeSpawnLaserHit(Vector3 position, Quaternion rotation)
        {
            SpawnLaserHit?.Invoke(position, rotation);
        }
        #endregion

        #region Gun Muzzle
        public static event Action<Vector3, Quaternion> SpawnGunMuzzle;

        public static void InvokeSpawnGunMuzzle(Vector3 position, Quaternion rotation)
        {
            SpawnGunMuzzle?.Invoke(position, rotation);
        }
        #endregion

        #region Gun Hit
        public static event Action<Vector3, Quaternion> SpawnGunHit;

        public static void InvokeSpawnGunHit(Vector3 position, Quaternion rotation)
        {
            SpawnGunHit?.Invoke(position, rotation);
        }
        #endregion

        #region Photon Blaster Muzzle
        public static event Action<Vector3, Quaternion> SpawnPhotonBlasterMuzzle;

        public static void InvokeSpawnPhotonBlasterMuzzle(Vector3 position, Quaternion rotation)
        {
            SpawnPhotonBlasterMuzzle?.Invoke(position, rotation);
        }
        #endregion

        #region Photon Blaster Hit
        public static event Action<Vector3, Quaternion> SpawnPhotonBlasterHit;

        public static void InvokeSpawnPhotonBlasterHit(Vector3 position, Quaternion rotation)
        {
            SpawnPhotonBlasterHit?.Invoke(position, rotation);
        }
        #endregion

        #region Gatling Impact Hit
        /// <summary>
        /// Adds a scale value that passes through unchanged so the handler can size the impact. The
        /// bus neither checks nor clamps it.
        /// </summary>
        public static event Action<Vector3, Quaternion, float> SpawnGatlingImpactHit;

        public static void InvokeSpawnGatlingImpactHit(Vector3 position, Quaternion rotation, float scale)
        {
            SpawnGatlingImpactHit?.Invoke(position, rotation, scale);
        }
        #endregion

        #region Plasma Nova Hit
        /// <summary>
        /// Same payload as the gatling impact: position, rotation, then scale.
        /// </summary>
        public static event Action<Vector3, Quaternion, float> SpawnPlasmaNovaHit;

        public static void InvokeSpawnPlasmaNovaHit(Vector3 position, Quaternion rotation, float scale)
        {
            SpawnPlasmaNovaHit?.Invoke(position, rotation, scale);
        }
        #endregion

        #region Player Death Explosion
        public static event Action<Vector3, Quaternion> SpawnPlayerDeathExplosion;

        public static void InvokeSpawnPlayerDeathExplosion(Vector3 position, Quaternion rotation)
        {
            SpawnPlayerDeathExplosion?.Invoke(position, rotation);
        }
        #endregion

        #region Death Vfx
        /// <summary>
        /// Unlike the other events, this one hands over the effect object itself, so the handler
        /// places a given TurnOffAfterTime instance rather than one it chooses.
        /// </summary>
        public static event Action<Vector3, Quaternion, TurnOffAfterTime> SpawnDeathVfx;

        /// <summary>
        /// Raises SpawnDeathVfx even though the method name lacks "Death", so a search for the
        /// event name will not find this method.
        /// </summary>
        public static void InvokeSpawnVfx(Vector3 position, Quaternion rotation, TurnOffAfterTime vfx)
        {
            SpawnDeathVfx?.Invoke(position, rotation, vfx);
        }
        #endregion

        #region Pickup XP
        /// <summary>
        /// The pickup events carry no amount and no XpPickupType. Anything beyond place and
        /// rotation must come from the handler.
        /// </summary>
        public static event Action<Vector3, Quaternion> SpawnPickupXP;

        public static void InvokeSpawnPickupXP(Vector3 position, Quaternion rotation)
        {
            SpawnPickupXP?.Invoke(position, rotation);
        }
        #endregion

        #region Pickup Currency
        public static event Action<Vector3, Quaternion> SpawnPickupCurrency;

        public static void InvokeSpawnPickupCurrency(Vector3 position, Quaternion rotation)
        {
            SpawnPickupCurrency?.Invoke(position, rotation);
        }
        #endregion

        #region Pickup Health
        public static event Action<Vector3, Quaternion> SpawnPickupHealth;

        public static void InvokeSpawnPickupHealth(Vector3 position, Quaternion rotation)
        {
            SpawnPickupHealth?.Invoke(position, rotation);
        }
        #endregion

        #region Enemy Spawn
        /// <summary>
        /// Enemy spawn and wipe effects use the same position-and-rotation payload as the weapon
        /// effects.
        /// </summary>
        public static event Action<Vector3, Quaternion> SpawnEnemySpawn;

        public static void InvokeSpawnEnemySpawn(Vector3 position, Quaternion rotation)
        {
            SpawnEnemySpawn?.Invoke(position, rotation);
        }
        #endregion

        #region Enemy Wipe
        public static event Action<Vector3, Quaternion> SpawnEnemyWipe;

        public static void InvokeSpawnEnemyWipe(Vector3 position, Quaternion rotation)
        {
            SpawnEnemyWipe?.Invoke(position, rotation);
        }
        #endregion

        #region Currency Xp Boost
        public static event Action<Vector3, Quaternion> SpawnCurrencyXpBoost;

        public static void InvokeSpawnCurrencyXpBoost(Vector3 position, Quaternion rotation)
        {
            SpawnCurrencyXpBoost?.Invoke(position, rotation);
        }
        #endregion
    }
}
