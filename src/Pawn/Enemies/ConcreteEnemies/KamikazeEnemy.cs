/*
 * Enemy that walks toward the player and, once close enough, starts a fuse and blows itself up.
 * UpdateState moves it from Idle to Moving. In Moving it follows the player until the player's
 * edge is within detectRange, then it switches to Attacking. Entering Attacking starts
 * TimedExplosion, which plays a warning, blinks, and after fuseTime damages the player if within
 * attackRange. It then knocks back everything the circle finder returns and deactivates the
 * object. OnDisable stops and clears the coroutines so a reused instance starts unprimed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Audio;
using Core.Creation;
using Core.Math;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.ConcreteEnemies
{
    public class KamikazeEnemy : Enemy
    {
        [SerializeField] private AudioClip warningClip;
        [SerializeField] private AudioClip explosionClip;
        [SerializeField] private AudioEvent warningAudio;
        [SerializeField] private AudioEvent explosionAudio;
        [SerializeField] private TurnOffAfterTime explosionParticles;
        [SerializeField] private MaterialSwapper warningMaterialSwapper;
        [SerializeField] private CircleAreaTargetFinder circleAreaTargetFinder;

        [Space(10)]
        [Header("Kamikaze")]
        [SerializeField] private float fuseTime = 2f;
        [SerializeField] private float blinkFreq = 0.1f;
        [SerializeField] private float detectRange = 3f;
        [SerializeField] private float attackRange = 5f;

        [Tooltip("Knockback against enemies")]
        [SerializeField] private KnockbackData knockbackAgainstEnemies = new KnockbackData();

        private Player.Player target;
        private Transform targetTransform;
        private Coroutine timedExplosionCoroutine;
        private Coroutine redBlinkCoroutine;
        private bool IsExplosionPrimed => timedExplosionCoroutine != null;
        private bool IsBlinking => redBlinkCoroutine != null;

        protected override void OnValidate()
        {
            base.OnValidate();
            // Uses the second MaterialSwapper on the object, so at least two are required.
            warningMaterialSwapper = GetComponents<MaterialSwapper>()[1];
            circleAreaTargetFinder = GetComponent<CircleAreaTargetFinder>();

            // Keeps the knockback circle's radius equal to the damage radius.
            circleAreaTargetFinder.range = attackRange;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (!IsExplosionPrimed && !IsBlinking)
                return;

            timedExplosionCoroutine = null;
            redBlinkCoroutine = null;
            StopAllCoroutines();
        }

        #region General

        protected override void EnterState(PawnState state)
        {
            switch (state)
            {
                case PawnState.Attacking:
                    PrimeExplosion();
                    break;
                case PawnState.Idle:
                case PawnState.Moving:
                case PawnState.Dead:
                    break;
                default:
                    // Any state outside the four handled ones throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void UpdateState()
        {
            // No movement or state change while knocked back, stunned or frozen, which also pauses
            // detection.
            if (IsKnockedBack || IsStunned || IsFrozen)
                return;

            switch (currentState)
            {
                case PawnState.Idle:
                    SetState(PawnState.Moving);
                    break;
                case PawnState.Attacking:
                    // The fuse keeps running while it chases; it only stops moving if it is not
                    // following the player.
                    if (!isFollowingPlayer)
                        break;

                    movement.Move(VectorHelper.GetDirectionXY(transform.position, Player.Player.playerTransform.position));
                    break;
                case PawnState.Moving:
                    if (isFollowingPlayer && !IsMovementBlocked)
                        movement.Move(VectorHelper.GetDirectionXY(transform.position, Player.Player.playerTransform.position));

                    // A primed explosion keeps it from entering Attacking again and starting a
                    // second fuse.
                    if (IsExplosionPrimed || !IsTargetInRadius(detectRange))
                        break;

                    SetState(PawnState.Attacking);
                    break;
                case PawnState.Dead:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        protected override void ExitState() { }

        #endregion

        #region Kamikaze

        private void PrimeExplosion()
        {
            timedExplosionCoroutine = StartCoroutine(TimedExplosion());
        }
        
        private bool IsTargetInRadius(float radius)
        {
            // Looks up the player lazily and caches it.
            if (target == null || targetTransform == null)
            {
                target = Player.Player.player;
                targetTransform = Player.Player.playerTransform;
            }

            // Measures to the edge of the player's hit radius. For example, a distance of 4 with
            // radius 0.5 gives 3.5: inside attackRange 5, but outside detectRange 3.
            return Vector3.Distance(transform.position, targetTransform.position) - target.getHitRadius < radius;
        }

        private IEnumerator TimedExplosion()
        {
            AudioMessageBus.InvokePlayAudioEvent(warningAudio);
            
            // Waits one frame before the blink starts.
            yield return null;
            redBlinkCoroutine = StartCoroutine(RedBlink());
            redBlinkCoroutine = null;
            yield return new WaitForSeconds(fuseTime);

            // Restores the normal material in case the blink stopped mid-swap.
            warningMaterialSwapper.ResetMaterial();

            AudioMessageBus.InvokePlayAudioEvent(explosionAudio);
            
            var turnOffAfterTime = Singleton<PrefabObjectPoolProvider<TurnOffAfterTime>>.Instance.Next(explosionParticles);
            turnOffAfterTime.transform.position = transform.position;
            
            //Damage
            if (IsTargetInRadius(attackRange))
                target.effectInvoker.AddEffect(new CriticalDamageEffect(StatContainer.GetStatValue(StatName.Damage)));
            
            // Copies the targets to a list before knockback is applied, then pushes each one
            // straight away from the explosion centre.
            foreach (var entity in circleAreaTargetFinder.FindTargets().ToList())
            {
                entity.AddEffect(new KnockbackEffect(knockbackAgainstEnemies.duration, knockbackAgainstEnemies.velocity, 
                    (entity.transform.position - transform.position).normalized));
            }
            
            // Deactivating triggers OnDisable, which stops the remaining coroutines.
            gameObject.SetActive(false);

            timedExplosionCoroutine = null;
        }

        private IEnumerator RedBlink()
        {
            // Each loop is one full blink cycle: with blinkFreq 0.1, that is 0.05 s swapped and
            // 0.05 s normal.
            while (IsExplosionPrimed)
            {
                warningMaterialSwapper.UseSwapMaterial();
                yield return new WaitForSeconds(blinkFreq / 2);
                warningMaterialSwapper.ResetMaterial();
                yield return new WaitForSeconds(blinkFreq / 2);
            }
        }

        #endregion

    }
}
