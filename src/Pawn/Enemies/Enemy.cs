/*
 * Base enemy behaviour: it sets up stats from injected modifiers, rolls a weakpoint one-hit on
 * damage, raises death events, drops loot, and routes state enter and exit calls to per-state
 * virtual hooks. InjectDependenciesForEnemy, or the miniboss variant that first sets a custom XP
 * amount and an index, applies the modifiers, fixes the XP drop and heals. Drop chances and the
 * one-hit chance are read from the player's stat container and AdvancedModuleEffects each time
 * they are used. Die raises death, tracking and miniboss messages and then drops pickups, while
 * Wipe raises death and tracking only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.CameraControl;
using Core.Localization;
using Core.Messaging;
using Pawn.Effects.TargetFinders;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Pawn.Enemies
{
    [RequireComponent(typeof(EnemyCollector))]
    public abstract class Enemy : Pawn
    {
        [SerializeField, Tooltip("Can be one hit by Weakpoint skill.")]
        private bool weakEnemy = true;

        [Space(10)] [Header("Enemy")] [SerializeField]
        private EnemyTag[] enemyTags;

        [FormerlySerializedAs("dropHealthPickupProbability")] [SerializeField, Range(0, 1)]
        private float baseHealthPackDropChance = .1f;
        
        [FormerlySerializedAs("dropCoinPickupProbability")] [SerializeField, Range(0, 1)]
        private float currencyDropChance = 1f;

        [SerializeField] private EnemyRank enemyRank;

        [SerializeField] private bool useCustomXpDrop;

        [SerializeField, Tooltip("When using custom experience type, use this amount of XP.")]
        private int customXpAmount;
        
        [SerializeField] protected bool isFollowingPlayer = true;

        /// <summary>
        /// The whole part picks the XP pickup type and the fractional part is the chance to round
        /// up; it is set during injection.
        /// </summary>
        private float currentXpDrop;
        /// <summary>
        /// Stays -1 unless InjectDependenciesForMiniboss sets it.
        /// </summary>
        private int minibossIndex = -1;

        public IEnumerable<int> EnemyTags => enemyTags.Select(x => (int)x);
        public EnemyRank EnemyRank => enemyRank;

        private float WeakpointOneHitChance => weakEnemy
            ? PlayerStats.GetStatValue(StatName.EnemyOneHitChance)
            : 0f;

        /// <summary>
        /// Example: base 0.1 with a stat of 0.5 gives 0.15, plus the loot bonus when that flag is
        /// on, clamped to 0..1.
        /// </summary>
        private float HealthPackDropChance => Mathf.Clamp01(baseHealthPackDropChance *
            (1 + PlayerStats.GetStatValue(StatName.HealthPackDropChance)) + (AdvancedModuleEffects.pickupRangeLoot ? AdvancedModuleEffects.lootAdditionalChance : 0f));

        private float CurrencyDropChance => Mathf.Clamp01(currencyDropChance + (AdvancedModuleEffects.currencyMultiplierFortune ? AdvancedModuleEffects.fortuneAdditionalDroprate : 0f));

        /// <summary>
        /// The player stat is negated, so it enters the movement speed modifier as a negative
        /// value.
        /// </summary>
        private float EnemySpeedReduction =>
            -1 * PlayerStats.GetStatValue(StatName.EnemySpeedReduction);

        protected StatContainer PlayerStats => Player.Player.player.StatContainer;

        private void Update() => UpdateState();

        protected abstract void UpdateState();

        /// <summary>
        /// Night-mode modifiers are added first, then wave modifiers, then the speed modifier, and
        /// the heal comes after all of them.
        /// </summary>
        public void InjectDependenciesForEnemy(ModifierDictionary nightModeModifiers,
            ModifierDictionary waveModifiers, WaveExtraXpDropRates extraExperienceDrops = new WaveExtraXpDropRates())
        {
            foreach (var modifier in nightModeModifiers)
            {
                AddModifier(modifier.Key, modifier.Value);
            }

            foreach (var modifier in waveModifiers)
            {
                AddModifier(modifier.Key, modifier.Value);
            }

            AddModifier(StatName.MovementSpeed, new Modifier(EnemySpeedReduction, ModifierType.PercentMult));

            if (!useCustomXpDrop)
            {
                var extraXp = extraExperienceDrops.GetExtraXpDropForEnemyRank(enemyRank);

                // The clamp to 0..2 keeps the pickup type built in DropPickups within 0..3 after
                // rounding up.
                currentXpDrop = Mathf.Clamp(extraXp, 0f, 2f);
            }

            Heal(999999);
        }
        
        public void InjectDependenciesForMiniboss(ModifierDictionary nightModeModifiers,
            ModifierDictionary waveModifiers, int customXpAmount, int minibossIndex) 
        {
            useCustomXpDrop = true;
            currentXpDrop = 3;
            this.customXpAmount = customXpAmount;
            this.minibossIndex = minibossIndex;
            
            // The default WaveExtraXpDropRates passed here is not read, because useCustomXpDrop is
            // already true.
            InjectDependenciesForEnemy(nightModeModifiers, waveModifiers);
        }

        protected override void ApplyDamage(DamageData damageData)
        {
            // The weakpoint roll happens only on an enemy at full health, and it raises the hit to
            // the enemy's full max health.
            if (Health.Value == MaxHealth && Random.value < WeakpointOneHitChance)
            {
                damageData.amount = MaxHealth;
            }
            
            // Tracking receives the amount after any weakpoint change.
            Tracking.TrackingMessageBus.InvokeDamageDealt(damageData.amount);
            
            base.ApplyDamage(damageData);
        }

        protected override void Die()
        {
            base.Die();

            GameplayMessageBus.InvokeEnemyDeath();

            Tracking.TrackingMessageBus.InvokeEnemyKilled(EnemyTags);

            // The index sent is the one given at injection, or -1 for an enemy not injected as a
            // miniboss.
            if(enemyTags.Contains(EnemyTag.Miniboss))
                GameplayMessageBus.InvokeMinibossDeath(minibossIndex);
            
            DropPickups();
        }

        /// <summary>
        /// Raises the same death and tracking messages as Die, but sends no miniboss message and
        /// drops no pickups.
        /// </summary>
        public void Wipe()
        {
            base.Die();

            GameplayMessageBus.InvokeEnemyDeath();

            Tracking.TrackingMessageBus.InvokeEnemyKilled(EnemyTags);
        }

        protected virtual void DropPickups()
        {
            // Example: currentXpDrop 1.3 gives rest 0.3 and whole 1, so the type is 2 with a 30%
            // chance and 1 otherwise.
            var rest = currentXpDrop % 1f;
            var wholeXp = Mathf.Floor(currentXpDrop);

            var xpPickupType = (XpPickupType)(int)(wholeXp + (Random.value <= rest ? 1 : 0));

            if (useCustomXpDrop)
            {
                GameplayMessageBus.InvokeSpawnCustomXpPickup(transform.position, customXpAmount);
            }
            else
            {
                GameplayMessageBus.InvokeSpawnXpPickup(transform.position, xpPickupType);
            }


            // Health, currency and loot are each handled separately; the health and currency
            // pickups each get their own roll.
            if (Random.value <= HealthPackDropChance)

            {
	            GameplayMessageBus.InvokeSpawnHealthPickup(transform.position);
            }

            if (Random.value <= CurrencyDropChance)
            {
                GameplayMessageBus.InvokeSpawnCurrencyPickup(transform.position);
            }

            // The loot pickup is requested on every drop, carrying the enemy's tags.
            GameplayMessageBus.InvokeSpawnEnemyLootPickup(transform.position, EnemyTags);
        }

        protected override void EnterState(PawnState state)
        {
            switch (state)
            {
                case PawnState.Idle:
                    EnterIdleState();
                    break;
                case PawnState.Attacking:
                    EnterAttackingState();
                    break;
                case PawnState.Moving:
                    EnterMovingState();
                    break;
                case PawnState.Dead:
                    EnterDeadState();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        protected virtual void EnterIdleState() { }
        protected virtual void EnterAttackingState() { }
        protected virtual void EnterMovingState() { }
        protected virtual void EnterDeadState() { }

        /// <summary>
        /// Switches on currentState, the state being left, and throws for any value outside the
        /// four handled states.
        /// </summary>
        protected override void ExitState()
        {
            switch (currentState)
            {
                case PawnState.Idle:
                    ExitIdleState();
                    break;
                case PawnState.Attacking:
                    ExitAttackingState();
                    break;
                case PawnState.Moving:
                    ExitMovingState();
                    break;
                case PawnState.Dead:
                    ExitDeadState();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        protected virtual void ExitIdleState() { }
        protected virtual void ExitAttackingState() { }
        protected virtual void ExitMovingState() { }
        protected virtual void ExitDeadState() { }
    }
}
