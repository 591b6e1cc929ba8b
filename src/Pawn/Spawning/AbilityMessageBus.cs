/*
 * Static events that let ability code signal bullet spawns, cooldown refreshes and ability fires
 * without knowing its listeners. Each Invoke method does nothing when no listener is subscribed.
 */
using System;
using Pawn.Effects.Abilities;
using Pawn.Effects.Senders.Users;
using Pawn.Weapons;

namespace Pawn.Spawning
{
    public static class AbilityMessageBus
    {
        public static event Action<RememberingBullet, ProjectileData> SpawnBullet;
        public static void InvokeSpawnBullet(RememberingBullet bulletPrefab, ProjectileData projectileData)
        {
            SpawnBullet?.Invoke(bulletPrefab, projectileData);
        }

        /// <summary>
        /// Subscribers stay attached until they unsubscribe, since these events are static.
        /// </summary>
        public static event Action<Ability, float> RefreshCooldown;
        public static void InvokeRefreshCooldown(Ability ability, float value)
        {
            RefreshCooldown?.Invoke(ability, value);
        }

        public static event Action<Ability> AbilityFire;

        public static void InvokeAbilityFire(Ability ability)
        {
            AbilityFire?.Invoke(ability);
        }
    }
}
