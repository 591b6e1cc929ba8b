/*
 * Static event hub for progress tracking. Gameplay code reports collected resources, damage dealt,
 * kills, level-ups, unlocks and gear upgrades, and any subscribed listener records them. Each
 * event has one Invoke method that raises it through a null-conditional call, so a report made
 * with no listener subscribed is dropped, not queued. Handlers run synchronously within the Invoke
 * call, in subscription order.
 */
using System;
using System.Collections.Generic;

namespace Tracking
{
    public static class TrackingMessageBus
    {
        #region Resource Collected
        /// <summary>
        /// The amount is a float for both pickup kinds. The bus passes it unchanged and accepts
        /// zero or negative values.
        /// </summary>
        public static event Action<ResourcePickupType, float> ResourceCollected;

        public static void InvokeResourceCollected(ResourcePickupType pickupType, float amount)
        {
            ResourceCollected?.Invoke(pickupType, amount);
        }
        #endregion

        #region Damage Dealt
        public static event Action<float> DamageDealt;

        public static void InvokeDamageDealt(float amount)
        {
            DamageDealt?.Invoke(amount);
        }
        #endregion

        #region Enemy Killed
        /// <summary>
        /// Passes the caller's enumerable itself, not a copy. Each handler that enumerates a lazy
        /// sequence re-evaluates it, and if the caller later changes a list, later readers see the
        /// change.
        /// </summary>
        public static event Action<IEnumerable<int>> EnemyKilled;

        public static void InvokeEnemyKilled(IEnumerable<int> enemyTags)
        {
            EnemyKilled?.Invoke(enemyTags);
        }
        #endregion

        #region Level Up
        /// <summary>
        /// Carries only the level number; handlers get no previous level.
        /// </summary>
        public static event Action<int> LevelUp;

        public static void InvokeLevelUp(int level)
        {
            LevelUp?.Invoke(level);
        }
        #endregion

        #region Unlock Ultimate Overdrive
        /// <summary>
        /// The unlock events carry no payload, so a handler learns only that the unlock happened
        /// and must read any other state itself. Raising one twice notifies its handlers twice.
        /// </summary>
        public static event Action UnlockUltimateOverdrive;

        public static void InvokeUnlockUltimateOverdrive()
        {
            UnlockUltimateOverdrive?.Invoke();
        }
        #endregion

        #region Unlock Ultimate Barrage
        public static event Action UnlockUltimateBarrage;

        public static void InvokeUnlockUltimateBarrage()
        {
            UnlockUltimateBarrage?.Invoke();
        }
        #endregion

        #region Unlock Ultimate FlameGrenade
        public static event Action UnlockUltimateFlameGrenade;

        public static void InvokeUnlockUltimateFlameGrenade()
        {
            UnlockUltimateFlameGrenade?.Invoke();
        }
        #endregion

        #region Unlock Agent Engineer
        public static event Action UnlockAgentEngineer;

        public static void InvokeUnlockAgentEngineer()
        {
            UnlockAgentEngineer?.Invoke();
        }
        #endregion

        #region Unlock Agent Gunner
        public static event Action UnlockAgentGunner;

        public static void InvokeUnlockAgentGunner()
        {
            UnlockAgentGunner?.Invoke();
        }
        #endregion

        #region Unlock Agent Sniper
        public static event Action UnlockAgentSniper;

        public static void InvokeUnlockAgentSniper()
        {
            UnlockAgentSniper?.Invoke();
        }
        #endregion

        #region Unlock Agent Gunfighter
        public static event Action UnlockAgentGunfighter;

        public static void InvokeUnlockAgentGunfighter()
        {
            UnlockAgentGunfighter?.Invoke();
        }
        #endregion

        #region Unlock Agent Mechanic
        public static event Action UnlockAgentMechanic;

        public static void InvokeUnlockAgentMechanic()
        {
            UnlockAgentMechanic?.Invoke();
        }
        #endregion

        #region Unlock Agent Technician
        public static event Action UnlockAgentTechnician;

        public static void InvokeUnlockAgentTechnician()
        {
            UnlockAgentTechnician?.Invoke();
        }
        #endregion

        #region Unlock Agent Commander
        public static event Action UnlockAgentCommander;

        public static void InvokeUnlockAgentCommander()
        {
            UnlockAgentCommander?.Invoke();
        }
        #endregion

        #region Unlock Agent Artillery
        public static event Action UnlockAgentArtillery;

        public static void InvokeUnlockAgentArtillery()
        {
            UnlockAgentArtillery?.Invoke();
        }
        #endregion

        #region Unlock Agent Guard
        public static event Action UnlockAgentGuard;

        public static void InvokeUnlockAgentGuard()
        {
            UnlockAgentGuard?.Invoke();
        }
        #endregion

        #region Upgrade Skills Gear 1
        /// <summary>
        /// The two gear upgrades are separate events rather than one event with a level, so a
        /// listener for both must subscribe to each.
        /// </summary>
        public static event Action UpgradeSkillsGear_1;

        public static void InvokeUpgradeSkillsGear_1()
        {
            UpgradeSkillsGear_1?.Invoke();
        }
        #endregion

        #region Upgrade Skills Gear 2
        public static event Action UpgradeSkillsGear_2;

        public static void InvokeUpgradeSkillsGear_2()
        {
            UpgradeSkillsGear_2?.Invoke();
        }
        #endregion
    }
}
