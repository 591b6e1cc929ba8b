/*
 * Turns the weapon into a stack of shield charges instead of shots. Holding a charge keeps the
 * player invulnerable, and a hit starts a timed collapse that removes one charge. A cooldown
 * coroutine regains charges one at a time up to the ShieldCount stat. Two coroutine handles, for
 * recharge and for a pending collapse, hold the state and are nulled when their coroutines end.
 */
using Core.Messaging;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using Pawn.Spawning;
using System.Collections;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatIonBarrier : WeaponCombatProjectile
    {
        [SerializeField]
        private IonBarrier ionBarrier;

        [SerializeField]
        private int activeShieldAmount;

        /// <summary>
        /// The cast truncates, so a ShieldCount of 2.7 allows 2 charges.
        /// </summary>
        private int MaximumShieldAmount => (int)weaponStats.GetStatValue(Stats.StatName.ShieldCount);


        private InvulnerablePermanentEffect invulnerablePermanentEffect;
        private Coroutine shieldCooldownRoutine;
        private bool IsCoolingDownShield => shieldCooldownRoutine != null;
        private Coroutine shieldBreakRoutine;
        private bool IsCollapsing => shieldBreakRoutine != null;

        private void Start()
        {
            // Grants the first charge, which also starts recharging toward the maximum.
            Recharge();
        }

        private void OnEnable()
        {
            Player.Player.player.OnInvulnerableHit += OnInvulnerableHit;
            GameplayMessageBus.DraftEntryPicked += OnCloseDraft;
        }

        /// <summary>
        /// Left empty, so the base targeting loop never calls Attack and the shields run only on
        /// the coroutines below.
        /// </summary>
        protected override void Update()
        {
        }

        private void OnDisable()
        {
            Player.Player.player.OnInvulnerableHit -= OnInvulnerableHit;
            GameplayMessageBus.DraftEntryPicked -= OnCloseDraft;
            Player.Player.player.effectInvoker.RemoveEffect(invulnerablePermanentEffect);
        }

        private void OnInvulnerableHit() 
        {
            ionBarrier.ShowHitImpactVfx();

            // With no charge, or with a collapse already pending, a hit only shows the impact
            // effect.
            if (activeShieldAmount <= 0 || IsCollapsing)               
                return;            

            // The short invulnerability covers the collapse window; the charge is only taken when
            // DelayShieldBreak finishes.
            Player.Player.player.effectInvoker.AddEffect(new InvulnerableDurationalEffect(EffectDuration));
            shieldBreakRoutine = StartCoroutine(DelayShieldBreak(EffectDuration));            
            
            if (activeShieldAmount == 1)
            {
                // On the last charge the permanent effect is removed now, so the player is
                // vulnerable once the timed effect runs out.
                Player.Player.player.effectInvoker.RemoveEffect(invulnerablePermanentEffect);
            }

            ionBarrier.ShowCollapseVfx();

        }

        private void OnCloseDraft()
        {
            ResetCooldown();
        }

        private IEnumerator DelayShieldBreak(float delay)
        {
            yield return new WaitForSeconds(delay);
            shieldBreakRoutine = null;
            BreakShield();
        }

        protected virtual void BreakShield()
        {
            activeShieldAmount--;
            ionBarrier.ShowBreakShieldVfx(activeShieldAmount);
            PlayAttackSound();
            
            // Cooldown starts only on the step down from full, because below that it is already
            // running. With a maximum of 3, going from 3 to 2 starts it and going from 2 to 1
            // leaves it alone.
            if (activeShieldAmount == MaximumShieldAmount - 1)
            {
                ResetCooldown();
            }
        }
        
        private void ResetCooldown()
        {
            // Stopping first makes every call restart the full duration instead of stacking
            // timers; picking a draft entry uses this.
            if(IsCoolingDownShield)
            {
                StopCoroutine(shieldCooldownRoutine);
            }
            
            if (activeShieldAmount < MaximumShieldAmount)
            {
                shieldCooldownRoutine = StartCoroutine(ShieldCooldown(CooldownDuration));
            }
        }

        private IEnumerator ShieldCooldown(float duration)
        {
            Ticker ticker = new Ticker(duration);

            while (!ticker.Tick(Time.deltaTime))
            {
                AbilityMessageBus.InvokeRefreshCooldown(ability, ticker.Remaining / duration);
                yield return null;
            }

            shieldCooldownRoutine = null;
            Recharge();
        }

        private void Recharge()
        {
            if (activeShieldAmount < MaximumShieldAmount) {

                // A pending collapse is settled at once, so the charge being lost is removed
                // before the new one is added.
                if (IsCollapsing)
                {
                    StopCoroutine(shieldBreakRoutine);
                    shieldBreakRoutine = null;
                    BreakShield();                    
                }

                AbilityMessageBus.InvokeAbilityFire(ability);
                
                activeShieldAmount++;
                if (activeShieldAmount == 1)
                {
                    invulnerablePermanentEffect = new InvulnerablePermanentEffect();
                    Player.Player.player.effectInvoker.AddEffect(invulnerablePermanentEffect);
                    ionBarrier.ShowGainFirstShieldVfx();
                }
                else
                {
                    ionBarrier.ShowGainShieldChargeVfx(activeShieldAmount);
                }
                // Continues recharging until the maximum is reached.
                ResetCooldown();
            }
        }

        protected override bool RefreshTargetPosition() => true;

        protected override void SpawnProjectile(int projectileNumber)
        {
            Debug.LogWarning("Ion barrier no projectile haha lul");
        }
    }

}
