/*
 * Base behaviour for a combat character. It builds its stats and resources from a config asset,
 * then turns incoming damage, healing, knockback, stun, freeze and invulnerability into state
 * changes and bus events. Awake builds the stat and resource tables once. Each OnEnable strips
 * modifiers, refills resources and returns to Idle, and OnDisable stops coroutines and clears
 * per-life effects, so a deactivated pawn can be enabled again as a fresh one. ReceiveDamage is
 * the main entry: it filters, scales and applies damage, then either calls Die, which deactivates
 * the object, or starts hit feedback and regeneration. Subclasses supply what entering and leaving
 * a state does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ai;
using Audio;
using Core.Behavior;
using Core.Messaging;
using Cywar;
using Pawn.Effects.Senders;
using Pawn.AI;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Traps;
using TeppichsTools.Logging;
using TeppichsTools.Time;
using Tracking;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Pawn
{ 
    [RequireComponent(typeof(EffectInvoker))]
    [RequireComponent(typeof(Movement))]
    public abstract class Pawn : MonoBehaviour, IEffectReceiver
    {
        [Header("Combat")]
        [Range(.1f, 10f)]
        public float getHitRadius = 1;
        [SerializeField, HideInInspector]
        public EffectInvoker effectInvoker;
        [SerializeField]
        [Min(0)]
        [Tooltip("When taking damage randomly varies the amount by up to this number up or down.")]
        private int damageVariance = 2;
        [SerializeField]
        protected StatResourceConfig config;
        [SerializeField]
        private AudioEvent hitAudio;
        [SerializeField]
        private AudioEvent deathAudio;
        [SerializeField]
        private TurnOffAfterTime deathVfx;
        /// <summary>
        /// The pawn is invulnerable while this lock reports locked; in this class AddInvulnerable
        /// and RemoveInvulnerable are its only Lock and Unlock calls.
        /// </summary>
        protected readonly UnsafeStepLock invulnerableStepLock = new();
        protected Coroutine healthRegenerationCoroutine;
        [SerializeField, HideInInspector]
        protected MaterialSwapper materialSwapper;
        [SerializeField, Range(.01f, 1)]
        private float hitMaterialSwapDuration = .1f;
        private Coroutine hitMaterialSwapCoroutine;
        [SerializeField, HideInInspector]
        protected Movement movement;
        private readonly UnsafeStepLock movementBlockStepLock = new ();
        private UnsafeStepLock knockbackStepLock = new ();
        private UnsafeStepLock stunStepLock = new ();
        /// <summary>
        /// Freeze is a plain flag plus the time it began, and RemoveFreeze uses that time to
        /// enforce MinFreezeDuration.
        /// </summary>
        private bool isFrozen;
        private float timeOfLastFreeze;
        /// <summary>
        /// Seconds between health regeneration ticks.
        /// </summary>
        private float healthRegenerationInterval = 5;
        [Header("Resource")] 
        protected ResourceDictionary resources = new ResourceDictionary();

        [Header("Runtime State"), SerializeField]
        protected Animator animator;
        [Header("Stats"), SerializeField]
        private StatContainer statContainer = new ();
        
        public Transform Transform => transform;

        public enum PawnState{
            Idle,
            Attacking,
            Moving,
            Dead,
        }
        /// <summary>
        /// This starts as Idle, the enum default, so the first SetState(Idle) from OnEnable returns
        /// early without calling EnterState.
        /// </summary>
        public PawnState currentState;
        protected abstract void EnterState(PawnState state);
        protected abstract void ExitState();

        private bool IsPlayer => this is Player.Player;
        /// <summary>
        /// This reads the global player's module upgrades; the knockback properties below only read
        /// it for non-player pawns, because they check IsPlayer first.
        /// </summary>
        protected AdvancedModuleEffects AdvancedModuleEffects => Player.Player.player.AdvancedModuleEffects;

        protected virtual void OnValidate()
        {
            // Editor-time caching of sibling components into hidden serialized fields, so runtime
            // code needs no lookups; an animator assigned by hand is kept, otherwise the first one
            // found in children is used.
            effectInvoker = GetComponent<EffectInvoker>();
            movement = GetComponent<Movement>();
            materialSwapper = GetComponent<MaterialSwapper>();
            if (!animator)
            {
                animator = GetComponentInChildren<Animator>();                
            }
        }

        protected virtual void Awake()
        {            
            // Awake runs before the first OnEnable, so the resources that OnEnable resets already
            // exist.
            ApplyConfig();
        }

        protected virtual void OnEnable()
        {
            // Reset state before re-enable
            StatContainer.RemoveAllModifiers();
            // Each resource is refilled to its configured start value, so a reused pawn does not
            // keep the values from its last life.
            ResetResources();
            SetState(PawnState.Idle);
        }

        protected virtual void OnDisable()
        {
            // Stopping coroutines cancels regeneration, the hit flash and any knockback mid-way,
            // so their cleanup happens here instead. The regeneration handle is cleared so
            // StartHealthRegeneration can run again, and the knockback lock is forced open because
            // KnockbackRoutine will never reach its Unlock.
            StopAllCoroutines();
            healthRegenerationCoroutine = null;
            knockbackStepLock.ForceUnlock();
            stunStepLock.ForceUnlock();
            // The flag is cleared without calling RemoveFreeze, so disabling a frozen pawn fires
            // no freeze explosion.
            isFrozen = false;
            if (animator)
                animator.speed = 1;
            if (materialSwapper != null)
                materialSwapper.ResetMaterial();
        }

        protected virtual void ApplyConfig()
        {
            // Stats and resources are rebuilt from scratch. With no config both tables stay empty,
            // and Health then logs an error and returns null. Each resource is linked to the stat
            // named by GetStatNameFromResourceName.
            StatContainer.stats.Clear();
            resources.Clear();
            if (config == null) return;
            foreach (KeyValuePair<StatName, float> kvp in config.stats)
            {
                StatContainer.stats.Add(kvp.Key, new CharacterStat(kvp.Key, kvp.Value, this));
            }
            foreach (KeyValuePair<ResourceName, float> kvp in config.resources)
            {
                resources.Add(kvp.Key, new Resource(kvp.Key, kvp.Value, kvp.Key.GetStatNameFromResourceName(),this));
            }
        }

        private void ResetResources()
        {
            foreach (Resource resource in resources.Values)
            {
                resource.ResetToStartValue();
            }
        }

        protected Resource Health
        {
            get
            {
                // The lookup runs on every access, and callers such as Heal and ReceiveDamage
                // check for the null returned when no Health resource is configured.
                if (!TryGetResource(ResourceName.Health, out Resource resource))
                {
                    EditorDebug.LogError("Pawn " + name + " does not have a Health resource!");
                    return null;
                }

                return resource;
            }
        }

        public float MaxHealth => StatContainer.GetStatValue(StatName.MaxHealth);

        protected bool IsDead => Health.Value <= 0;

        private bool IsHealing => healthRegenerationCoroutine != null;

        private void StartHealthRegeneration()
        {
            // Regeneration starts only when it is not already running, the Regeneration stat is
            // non-zero and health is below max; a pawn with Regeneration 0 never heals over time.
            if (IsHealing || Health == null ||
                StatContainer.GetStatValue(StatName.Regeneration) == 0 || MaxHealth <= Health.Value) return;
            healthRegenerationCoroutine = StartCoroutine(HealthRegeneration());
        }

        private IEnumerator HealthRegeneration()
        {
            // Each pass waits the interval, then heals the current Regeneration value, which Heal
            // caps at max health. The loop condition is rechecked after each heal, and the handle
            // is cleared at the end so a later hit can restart regeneration.
            while (Health.Value < StatContainer.GetStatValue(StatName.MaxHealth) )
            {
                yield return new WaitForSeconds(healthRegenerationInterval);
                var regenAmount = StatContainer.GetStatValue(StatName.Regeneration);
                Heal(regenAmount);
                TrackingMessageBus.InvokeResourceCollected(ResourcePickupType.Health, regenAmount);
            }

            healthRegenerationCoroutine = null;
        }

        public virtual void ReceiveDamage(DamageData damageData)
        {
            // Order matters: inactive pawns ignore hits, invulnerability blocks before the evade
            // roll, and the evade roll comes before any damage math.
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (IsInvulnerable)
            {
                InvokeOnInvulnerableHit();
                MessageBus.InvokeOnBlock(transform.position);
                return;
            }
            
            // A missing or zero hit chance reads as 1, so such pawns are always hit. With hit
            // chance 0.7, any roll above 0.7 evades, which is about 30% of hits.
            if (StatContainer.GetStatValueOneNotZero(StatName.GetHitChance) < Random.value)
            {
                MessageBus.InvokeOnEvade(transform.position);
                return;
            }
            
            if (Health == null) return;
            
            if (damageData.amount > 0)
            {
                // Only positive damage is varied. With variance 2, a 10 damage hit becomes 8 to
                // 12, because Random.Range excludes its upper int bound; the result never drops
                // below 0.
                damageData.amount = Mathf.Max(0, damageData.amount + Random.Range(-damageVariance, damageVariance + 1));
            }

            // Damage reduction is clamped to -99..1. A value of 0.25 takes 25% off (12 becomes 9),
            // 1 nullifies the hit, and negative values raise it, with -1 doubling it.
            damageData.amount *= 1 - Mathf.Clamp(StatContainer.GetStatValue(StatName.DamageReduction), -99, 1);
            ApplyDamage(damageData);
            
            // Dead pawns skip the hit audio, flash and regeneration, because Die deactivates the
            // object.
            if (IsDead)
            {
                Die();
            }
            else
            {
                AudioMessageBus.InvokePlayAudioEvent(hitAudio);
                SwapHitMaterials();
                StartHealthRegeneration();
            }
        }
        
        protected virtual void ApplyDamage(DamageData damageData)
        {
            Health.Value -= damageData.amount;
            // Every applied hit also tries to break a freeze; RemoveFreeze ignores this while the
            // freeze is under one second old.
            RemoveFreeze();
            MessageBus.InvokeOnDamage(transform.position, damageData.amount, damageData.isCritical, IsPlayer);
        }

        public void Heal(float amount, ModifierType modifierType = ModifierType.Flat, bool invokeEvent = true)
        {
            if (Health == null) return;
            
            // The amount is converted by type. With max health 200, PercentAdd 0.1 heals 20; at
            // current health 150, PercentMult 0.1 heals 15; unknown types heal nothing.
            var healAmount = modifierType switch
            {
                ModifierType.Flat => amount,
                ModifierType.PercentAdd => amount * MaxHealth,
                ModifierType.PercentMult => amount * Health.Value,
                _ => 0,
            };

            // The heal is capped to missing health, so 20 at 190 of 200 heals only 10. The event
            // reports this capped amount.
            healAmount = Mathf.Clamp(healAmount,0,MaxHealth - Health.Value);
            Health.Value += healAmount;

            if (invokeEvent)
            {
                MessageBus.InvokeOnHeal(transform.position, healAmount);
            }
        }

        protected virtual void Die()
        {
            // Deactivating first runs OnDisable and stops coroutines; the death sound and VFX
            // still use this transform's last position. A missing VFX only logs a warning.
            gameObject.SetActive(false);
            AudioMessageBus.InvokePlayAudioEvent(deathAudio);
            if (deathVfx == null)
            {
                Debug.LogWarning("You fool! Forgot to assign a death VFX to " + name + "?");
                return;
            }
            VfxMessageBus.InvokeSpawnVfx(transform.position,transform.rotation,deathVfx);
        }
        
        private bool IsInvulnerable => invulnerableStepLock.IsLocked;

        public virtual void AddInvulnerable()
        {
            invulnerableStepLock.Lock();
        }
        
        public virtual void RemoveInvulnerable()
        {
            invulnerableStepLock.Unlock();
        }

        public event Action OnInvulnerableHit;

        private void InvokeOnInvulnerableHit()
        {
            OnInvulnerableHit?.Invoke();
        }
        
        private void SwapHitMaterials()
        {
            if (materialSwapper == null) return;
            // The previous flash is stopped first, so its ResetMaterial cannot cut short the flash
            // of a newer hit.
            if (hitMaterialSwapCoroutine != null)
            {
                StopCoroutine(hitMaterialSwapCoroutine);
            }

            hitMaterialSwapCoroutine = StartCoroutine(SwapMaterials());
        }

        private IEnumerator SwapMaterials()
        {
            materialSwapper.UseSwapMaterial();
            yield return new WaitForSeconds(hitMaterialSwapDuration);
            materialSwapper.ResetMaterial();
        }
        
        public Vector3 MoveDirection => movement.Velocity.normalized;

        public virtual void SetNavMeshPosition(Vector3 position)
        {
            movement.SetNavMeshPosition(position);
        }

        public void DisableAllMovement()
        {
            movement.EnableNavMeshAgent(false);
        }
        
        protected bool IsMovementBlocked => movementBlockStepLock.IsLocked;
        
        public void AddMovementBlock()
        {
            movementBlockStepLock.Lock();
        }

        public void RemoveMovementBlock()
        {
            movementBlockStepLock.Unlock();
        }

        /*
         * Physics Effects
         */
        
        protected bool IsKnockedBack => knockbackStepLock.IsLocked;

        /// <summary>
        /// Module upgrades only affect non-player pawns. Stagger adds a stun after knockback, and
        /// breaker caps resistance at 0, so knockback can never be fully resisted.
        /// </summary>
        private bool UseKnockbackStaggerEffect =>
            !IsPlayer && AdvancedModuleEffects.knockbackStagger;
        
        private bool UseKnockbackBreakerEffect =>
            !IsPlayer && AdvancedModuleEffects.knockbackBreaker;
        
        public float AppliedEffectResistance =>
            Mathf.Clamp(StatContainer.GetStatValue(StatName.EffectResistance),-99, UseKnockbackBreakerEffect ? 0 : 1 );

        public void ApplyKnockback(KnockbackData knockbackData)
        {
            if (!gameObject.activeSelf || AppliedEffectResistance >= 1)
            {
                return;
            }
            
            StartCoroutine(KnockbackRoutine(knockbackData));
        }
        
        private void ApplyKnockbackStaggerEffectIfApplicable()
        {
            if (!UseKnockbackStaggerEffect) return;
            // The stun scales with the remaining susceptibility: a 2 s maximum with resistance 0.5
            // gives 1 s, and negative resistance lengthens it.
            float duration = AdvancedModuleEffects.staggerStunMaxDuration * (1 - AppliedEffectResistance);
            effectInvoker.AddEffect(new StunDurationalEffect(duration));
        }

        private IEnumerator KnockbackRoutine(KnockbackData data)
        {
            
            // The lock is held for the whole knockback. The direction's y is dropped, and the pawn
            // is pushed on XZ at a fixed velocity each frame until the Ticker reports that the
            // duration has elapsed; then the stagger stun may follow.
            knockbackStepLock.Lock();
            float duration = data.duration;
            float appliedVelocity = data.GetVelocityWithAppliedEffectResistance(AppliedEffectResistance);
            Ticker ticker = new(duration);

            while (!ticker.Tick(Time.deltaTime))
            {
                Vector2 knockbackDirectionXZ = new(data.direction.x, data.direction.z);
                movement.Move(knockbackDirectionXZ, appliedVelocity);
                yield return null;
            }
            
            knockbackStepLock.Unlock();
            ApplyKnockbackStaggerEffectIfApplicable();
        }
        
        protected bool IsStunned => stunStepLock.IsLocked;
        
        public void AddStun()
        {
            stunStepLock.Lock();
        }
        
        public void RemoveStun()
        {
            stunStepLock.Unlock();
        }

        public bool IsFrozen => isFrozen;
        private float MinFreezeDuration => 1;

        private float TimeSinceLastFreeze
        {
            get => Time.time - timeOfLastFreeze;
        }

        public void AddFreeze()
        {
            // A freeze applied while already frozen is ignored, so the one-second minimum counts
            // from the first freeze.
            if (IsFrozen)
            {
                return;
            }
            
            if (animator)
                animator.speed = 0;
            isFrozen = true;
            timeOfLastFreeze = Time.time;
        }

        public void RemoveFreeze()
        {
            // A removal inside MinFreezeDuration is dropped, not queued, so the pawn stays frozen
            // until a later call.
            if (!IsFrozen || TimeSinceLastFreeze < MinFreezeDuration) return;
            
            GameplayMessageBus.InvokeFreezeExplosion(transform.position);
            if (animator)
                animator.speed = 1;
            isFrozen = false;
        }
        
        /*
         * Combat stuff
         */ 

        private bool TryGetResource(ResourceName resourceName, out Resource resource)
        {
            return resources.TryGetValue(resourceName, out resource);
        }
        
        public float GetResourceValue(ResourceName resourceName)
        {
            // Missing resources read as 0.
            return TryGetResource(resourceName, out Resource resource) ? resource.Value : 0;
        }
        
        public StatContainer StatContainer => statContainer;
        
        public void AddModifier(StatName statName, Modifier modifier)
        {
            // Modifiers for stats this pawn lacks are dropped without notice.
            StatContainer.GetStatNullable(statName)?.AddModifier(modifier);
        }

        public void RemoveModifier(StatName statName, Modifier modifier)
        {
            StatContainer.GetStatNullable(statName)?.RemoveModifier(modifier);
        }

        public bool RemoveAllModifierFromSource(object source)
        {
            // Every stat is visited with no early exit, so all of the source's modifiers go; the
            // result is true if any stat lost at least one.
            bool removedByAtLeastOneModifier = false;
            
            foreach (KeyValuePair<StatName,CharacterStat> kvp in StatContainer.stats)
            {
                if (kvp.Value.RemoveAllModifiersFromSource(source))
                {
                    removedByAtLeastOneModifier = true;
                }
            }

            return removedByAtLeastOneModifier;
        }
        
        //If true: When state is attacking this will set animation to idle instead,
        // Used to circumvent the fact that we have no attack animations.
        protected virtual bool UseStateAutoIdle => true;

        protected void SetState(PawnState state)
        {
            // Same-state calls are ignored, so the Exit and Enter hooks do not rerun. Otherwise
            // the old state exits before currentState changes, and the new state is entered after
            // its animation is set.
            if (currentState == state) return;
            ExitState();
            currentState = state;
            
            if (animator)
            {
                SetAnimation(UseStateAutoIdle && currentState == PawnState.Attacking ? PawnState.Idle : currentState);
            }
            
            
            EnterState(state);
        }

        protected virtual void SetAnimation(PawnState stateToAnimate)
        {
            AnimationSetter.SetAnimation(animator, stateToAnimate, PawnCombat.WeaponMode.Melee);
        }
        
        protected void SetAnimationBool(string param, bool value)
        {
            AnimationSetter.SetAnimationBool(animator,param,value);
        }

        protected void SetAnimationTrigger(string param)
        {
            AnimationSetter.SetAnimationTrigger(animator, param);
        }
        
        /*
         * Events
         */
        
        public event Action<StatName, float> OnStatValueChanged;
        public event Action<StatName, float> OnStatValueChangedByAmount;
        public event Action<ResourceName, float> OnResourceValueChanged;
        public event Action<ResourceName, float> OnResourceValueChangedByAmount;
        /// <summary>
        /// Public raisers let other objects fire this pawn's change events; each does nothing when
        /// there are no subscribers.
        /// </summary>
        public void InvokeOnStatValueChanged(StatName statName, float value)
        {
            OnStatValueChanged?.Invoke(statName, value);
        }
        
        public void InvokeOnStatValueChangedByAmount(StatName statName, float value)
        {
            OnStatValueChangedByAmount?.Invoke(statName, value);
        }

        public void InvokeOnResourceValueChanged(ResourceName resourceName, float amount)
        {
            OnResourceValueChanged?.Invoke(resourceName, amount);
        }
        
        public void InvokeOnResourceValueChangedByAmount(ResourceName resourceName, float amount)
        {
            OnResourceValueChangedByAmount?.Invoke(resourceName, amount);
        }
    }
}
