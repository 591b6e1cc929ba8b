/*
 * Base class for a pawn's attack logic. Attack runs one timed swing as a coroutine, hits the
 * current target once at the delay point, and starts a cooldown at that same moment. Dependencies
 * arrive through InjectDependencies and must be set before attacking, because the swing drives the
 * animator and DeliverPayload reads the stat container. Subclasses choose the weapon, set the
 * target, and can override the timings, cooldown, start and end hooks, and payload.
 */
using System.Collections;
using Audio;
using Core.GameState;
using Cywar;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using Pawn.Stats;
using TeppichsTools.Data;
using UnityEngine;

namespace Pawn
{
    public  abstract class PawnCombat : MonoBehaviour
    {
        [SerializeField] private AudioClip attackClip;
        [SerializeField] private AudioEvent attackAudio;
        
        public enum WeaponMode
        {
            Melee,
            Ranged
        }
        
        public WeaponMode weaponMode;
        protected Animator animator;
        protected Movement movement;
        protected StatContainer statContainer;
        protected Pawn target;
        protected Coroutine attackRoutine;
        private Coroutine cooldownRoutine;
        
        protected void InjectDependencies(StatContainer stats, Animator anim, Movement move)
        {
            statContainer = stats;
            animator = anim;
            movement = move;
        }

        protected void ResetRoutines()
        {
            // Unlike StopAttack, this also cancels the cooldown, so the next Attack is allowed at
            // once.
            StopAllCoroutines();
            attackRoutine = null;
            cooldownRoutine = null;
        }

        public abstract WeaponData CurrentWeapon { get; }
       
        protected virtual float GetAttackDelay(WeaponData weapon)=> weapon.SpeedAdjustedDelay;
        protected virtual float GetAttackDuration(WeaponData weapon) => weapon.SpeedAdjustedDuration - weapon.SpeedAdjustedDelay;
        protected virtual float GetAttackCooldown(WeaponData weapon)=> weapon.attackCooldown;
    
        public virtual bool IsAttacking => attackRoutine != null;
        public virtual bool IsOnCooldown => cooldownRoutine != null;

        public virtual void Attack()
        {
            // Only one swing can run at a time, and none while the cooldown from the last hit is
            // running.
            if (IsAttacking || IsOnCooldown)
                return;

            attackRoutine = StartCoroutine(DelayedAttack(CurrentWeapon));
        }

        public virtual void StopAttack()
        {
            // Stopping mid-swing skips the idle animation and AtAttackEnd, and any running
            // cooldown keeps going.
            if (IsAttacking)
            {
                StopCoroutine(attackRoutine);
                attackRoutine = null;
            }
            target = null;
           
        }

        private IEnumerator DelayedAttack(WeaponData weapon)
        {
            // The weapon mode is captured so the closing idle animation matches the mode the swing
            // began in.
            var attackWeaponMode = weaponMode;
            AnimationSetter.SetAnimation(animator,Pawn.PawnState.Attacking,attackWeaponMode);
            AnimationSetter.SetAttackSpeed(animator,CurrentWeapon.baseAttackSpeedMultiplier);
            
            AtAttackStart();

            yield return new WaitForSeconds(GetAttackDelay(weapon));

            // The cooldown starts at the hit, not at the end of the swing: with delay 0.3,
            // duration 0.8 and cooldown 1, the swing ends at 0.8 s, but the next Attack can only
            // start at 1.3 s. With no target at the hit point, nothing is delivered and no
            // cooldown starts.
            if (target != null)
            {
                StartCooldown(GetAttackCooldown(weapon));
                DeliverPayload(weapon);
                AudioMessageBus.InvokePlayAudioEvent(attackAudio);
            }

            yield return new WaitForSeconds(GetAttackDuration(weapon));
            attackRoutine = null;
            AnimationSetter.SetAnimation(animator,Pawn.PawnState.Idle,attackWeaponMode);
            AtAttackEnd();
        }

        private IEnumerator CooldownRoutine(float cooldownDuration)
        {
            yield return new WaitForSeconds(cooldownDuration);
            cooldownRoutine = null;
        }

        protected virtual void StartCooldown(float duration) => cooldownRoutine = StartCoroutine(CooldownRoutine(duration));

        protected virtual void AtAttackStart() 
        {
        }

        protected virtual void AtAttackEnd() 
        {
        }
        
        /// <summary>
        /// The payload is a critical damage effect on the target, worth this pawn's Damage stat, or
        /// 0 when that stat is missing.
        /// </summary>
        protected virtual void DeliverPayload(WeaponData weapon) => target.effectInvoker.AddEffect(new CriticalDamageEffect(statContainer.GetStatValue(StatName.Damage)));
    }
}
