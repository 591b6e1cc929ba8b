/*
 * Links gameplay systems through static events. A sender calls an Invoke method, which raises the
 * matching event for each current subscriber, in order of subscription, on the caller's thread,
 * before returning. With no subscribers the null-conditional call makes an Invoke do nothing. The
 * events are static, so subscriptions outlive any scene object until they are removed with -=.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Messaging
{
    public static class GameplayMessageBus
    {
        #region Enemy Death
        public static event Action EnemyDeath;

        public static void InvokeEnemyDeath()
        {
            // A subscriber that throws stops the rest of the invocation list, and the exception
            // reaches whoever called Invoke.
            EnemyDeath?.Invoke();
        }
        #endregion

        #region Miniboss Death
        public static event Action<int> MinibossDeath;

        /// <summary>
        /// minibossIndex passes through untouched; its meaning is left to senders and listeners.
        /// </summary>
        public static void InvokeMinibossDeath(int minibossIndex)
        {
            MinibossDeath?.Invoke(minibossIndex);
        }
        #endregion

        #region Level Up
        public static event Action<int> LevelUp;

        public static void InvokeLevelUp(int level)
        {
            LevelUp?.Invoke(level);
        }
        #endregion

        #region Give Xp To Player
        public static event Action<XpPickupType> GiveXpToPlayer;

        /// <summary>
        /// XP arrives by three routes: a pickup type here, a fixed amount below and a percentage
        /// after that. The bus does not convert between them.
        /// </summary>
        public static void InvokeGiveXpToPlayer(XpPickupType pickupType)
        {
            GiveXpToPlayer?.Invoke(pickupType);
        }
        #endregion

        #region Give Xp Custom Amount To Player
        public static event Action<int> GiveXpCustomAmountToPlayer;

        public static void InvokeGiveXpCustomAmountToPlayer(int amount)
        {
            GiveXpCustomAmountToPlayer?.Invoke(amount);
        }
        #endregion

        #region Give Xp Percentual To Player
        public static event Action<float> GiveXpPercentualToPlayer;

        /// <summary>
        /// The percentage passes as a raw float, so whether 0.1 or 10 stands for ten percent is
        /// left to the listener.
        /// </summary>
        public static void InvokeGiveXpPercentualToPlayer(float percentage)
        {
            GiveXpPercentualToPlayer?.Invoke(percentage);
        }
        #endregion

        #region Draft Entry Picked
        public static event Action DraftEntryPicked;

        public static void InvokeDraftEntryPicked()
        {
            DraftEntryPicked?.Invoke();
        }
        #endregion

        #region Draft Closed
        public static event Action DraftClosed;

        public static void InvokeDraftClosed()
        {
            DraftClosed?.Invoke();
        }
        #endregion

        #region On Player Gets Experience
        public static event Action<float, float> OnPlayerGetsExperience;

        /// <summary>
        /// Both values are sent together so a listener can show progress as current over needed;
        /// for example, 30 of 120 is a quarter.
        /// </summary>
        public static void InvokeOnPlayerGetsExperience(float currentExperience, float neededExperience)
        {
            OnPlayerGetsExperience?.Invoke(currentExperience, neededExperience);
        }
        #endregion

        #region On Spawn Miniboss
        public static event Action<bool> OnSpawnMiniboss;

        public static void InvokeOnSpawnMiniboss(bool afterHordeHalfTime)
        {
            // The flag is forwarded as given; the bus itself keeps no horde timing.
            OnSpawnMiniboss?.Invoke(afterHordeHalfTime);
        }
        #endregion

        #region On Spawn Final Boss
        public static event Action OnSpawnFinalBoss;

        public static void InvokeOnSpawnFinalBoss()
        {
            OnSpawnFinalBoss?.Invoke();
        }
        #endregion

        #region On Next Enemy Wave
        public static event Action OnNextEnemyWave;

        public static void InvokeOnNextEnemyWave()
        {
            // Carries no wave number, so listeners that need one must keep their own count.
            OnNextEnemyWave?.Invoke();
        }
        #endregion

        #region On Increase Subwave Amount
        public static event Action OnIncreaseSubwaveAmount;

        public static void InvokeOnIncreaseSubwaveAmount()
        {
            OnIncreaseSubwaveAmount?.Invoke();
        }
        #endregion

        #region Freeze Explosion
        public static event Action<Vector3> FreezeExplosion;

        public static void InvokeFreezeExplosion(Vector3 position)
        {
            FreezeExplosion?.Invoke(position);
        }
        #endregion

        #region Spawn Xp Pickup
        public static event Action<Vector3, XpPickupType> SpawnXpPickup;

        public static void InvokeSpawnXpPickup(Vector3 position, XpPickupType pickupType)
        {
            // Program prints the pickup type from this event and ignores the position.
            SpawnXpPickup?.Invoke(position, pickupType);
        }
        #endregion

        #region Spawn Custom Xp Pickup
        public static event Action<Vector3, int> SpawnCustomXpPickup;

        public static void InvokeSpawnCustomXpPickup(Vector3 position, int amount)
        {
            SpawnCustomXpPickup?.Invoke(position, amount);
        }
        #endregion

        #region Spawn Health Pickup
        public static event Action<Vector3> SpawnHealthPickup;

        public static void InvokeSpawnHealthPickup(Vector3 position)
        {
            SpawnHealthPickup?.Invoke(position);
        }
        #endregion

        #region Spawn Currency Pickup
        public static event Action<Vector3> SpawnCurrencyPickup;

        public static void InvokeSpawnCurrencyPickup(Vector3 position)
        {
            // Only a position is sent; any amount is decided by whoever handles the drop.
            SpawnCurrencyPickup?.Invoke(position);
        }
        #endregion

        #region Spawn Enemy Loot Pickup
        public static event Action<Vector3, IEnumerable<int>> SpawnEnemyLootPickup;

        /// <summary>
        /// The same IEnumerable is handed to every subscriber. If it is a deferred query, each
        /// subscriber that enumerates it runs the query again.
        /// </summary>
        public static void InvokeSpawnEnemyLootPickup(Vector3 position, IEnumerable<int> enemyTags)
        {
            SpawnEnemyLootPickup?.Invoke(position, enemyTags);
        }
        #endregion
    }
}
