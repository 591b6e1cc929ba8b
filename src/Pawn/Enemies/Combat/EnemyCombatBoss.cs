/*
 * Abstract base for boss combat that alternates between a normal attack and a special attack. The
 * special attack is blocked while a coroutine handle is set: first by a warm-up started in
 * OnEnable, and later by a cooldown started after each special attack. When that handle clears,
 * the mode becomes Special, either at once if the boss is idle or at the end of the current
 * attack. The attack hooks (start, payload, end, cooldown) then branch on the mode. Subclasses
 * supply the special damage and may extend the start, payload and end steps.
 */
using System.Collections;
using Audio;
using Pawn.Player;
using UnityEngine;
using UnityEngine.Serialization;

namespace Pawn.Enemies.Combat
{
    public abstract class EnemyCombatBoss : EnemyCombat
    {
        /// <summary>
        /// Weapon values used while in Special mode; its attackCooldown also sets the time between
        /// special attacks.
        /// </summary>
        [SerializeField] protected WeaponData specialAttackWeaponData = new WeaponData();

        [SerializeField] protected AudioClip specialWindupClip;
        [SerializeField] protected AudioClip specialImpactClip;
        [SerializeField] protected AudioEvent specialWindupAudio;
        [SerializeField] protected AudioEvent specialImpactAudio;
        
        [Range(0, 10)]
        [SerializeField] protected float specialWarmupTime = 5f;

        /// <summary>
        /// Non-null while the warm-up or special cooldown runs; IsSpecialAttackOnCooldown reads
        /// only this handle.
        /// </summary>
        protected Coroutine specialAttackCooldownRoutine;
        protected BossAttackMode bossAttackMode;

        /// <summary>
        /// Range, cooldown and other weapon values switch with the mode, so the base combat code
        /// reads the special data during a special attack.
        /// </summary>
        public override WeaponData CurrentWeapon
            => bossAttackMode == BossAttackMode.Special ? specialAttackWeaponData : weaponData;

        protected bool IsSpecialAttackOnCooldown => specialAttackCooldownRoutine != null;

        protected virtual void OnEnable()
        {
            // Each enable restarts the warm-up, so a freshly enabled boss fights with normal
            // attacks for specialWarmupTime seconds first.
            specialAttackCooldownRoutine = StartCoroutine(SpecialWarmUp(specialWarmupTime));
        }
        
        protected override void DeliverPayload(WeaponData weapon)
        {
            // The special payload skips the damage-range check; what it hits is up to the
            // subclass.
            if (bossAttackMode == BossAttackMode.Special)
            {
                DeliverSpecialAttackPayload();
                return;
            }

            if (CheckTargetDamageRange())
                DeliverNormalAttackPayload(weapon);
        }

        protected override void AtAttackStart()
        {
            if (bossAttackMode == BossAttackMode.Special)
                AtSpecialAttackStart();
        }

        protected virtual void DeliverNormalAttackPayload(WeaponData weapon)
        {
            base.DeliverPayload(weapon);
        }

        protected override void AtAttackEnd()
        {
            if (bossAttackMode == BossAttackMode.Special)
                AtSpecialAttackEnd();
            
            // Chooses the next attack: Special only if no warm-up or cooldown coroutine is still
            // running.
            bossAttackMode = IsSpecialAttackOnCooldown ? BossAttackMode.Normal : BossAttackMode.Special;

            // Releases the turning lock that AtSpecialAttackStart sets.
            attackingEnemy.isTurningBlocked = false;
        }

        #region Attack Modes and Attacks

        protected override void StartCooldown(float duration)
        {
            // After a special attack, the special cooldown runs instead of the base cooldown, and
            // the duration argument is not used.
            if (bossAttackMode == BossAttackMode.Special)
                specialAttackCooldownRoutine = StartCoroutine(SpecialAttackCooldown());
            else
                base.StartCooldown(duration);
        }

        protected override bool CheckTarget(float range)
        {
            // The target is always the player, and both the player and its transform must exist
            // before range is checked.
            target = Player.Player.player;
            return target && Player.Player.playerTransform
                          && CheckRange(range);
        }

        #endregion
        
        private IEnumerator SpecialWarmUp(float warmUp)
        {
            yield return new WaitForSeconds(warmUp);
            // Clearing the handle first makes IsSpecialAttackOnCooldown false, so AtAttackEnd
            // picks Special if an attack is in progress now.
            specialAttackCooldownRoutine = null;
            // The mode does not change mid-attack, which would otherwise switch CurrentWeapon and
            // the payload branch partway through a normal attack.
            if (!IsAttacking)
                bossAttackMode = BossAttackMode.Special;
        }

        private IEnumerator SpecialAttackCooldown()
        {
            yield return new WaitForSeconds(specialAttackWeaponData.attackCooldown);
            specialAttackCooldownRoutine = null;
            if (!IsAttacking)
                bossAttackMode = BossAttackMode.Special;
        }

        #region SpecialAttack

        protected virtual void  AtSpecialAttackStart()
        {
            AudioMessageBus.InvokePlayAudioEvent(specialWindupAudio);
            attackingEnemy.isTurningBlocked = true;
        }
        
        protected virtual void DeliverSpecialAttackPayload()
        {
            AudioMessageBus.InvokePlayAudioEvent(specialImpactAudio);
            DoSpecialDamage();
        }
        
        protected abstract void DoSpecialDamage();

        protected virtual void AtSpecialAttackEnd()
        {
        }

        #endregion
        
        protected enum BossAttackMode
        {
            Normal, Special
        }
    }
}
