/*
 * Runs the automatic fire cycle shared by projectile weapons. In each frame off cooldown, Update
 * asks RefreshTargetPosition for a target. On success, Attack starts the cooldown coroutine and
 * queues a DelayedAttack volley. The volley fixes its aim once, then calls SpawnProjectile for
 * each projectile, spaced by ProjectileInterval, handing the aim over through the current vector
 * and rotation fields. Vector3.down in targetPosition marks that no target was found.
 */
using Core;
using Pawn.Effects.Senders.Users;
using Pawn.Enemies;
using Pawn.Spawning;
using Pawn.Stats;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatProjectile : WeaponCombat
    {
        [SerializeField]
        protected Transform muzzle;

        [SerializeField]
        protected RememberingBullet bulletPrefab;

        [SerializeField, Range(0, 3)]
        protected float projectileSpawnOffset = .5f;

        [SerializeField, Range(0, 1)]
        private float randomSideOffset;

        [SerializeField]
        private StatName extraProjectileStatName = StatName.Projectiles;

        protected Coroutine cooldownRoutine;
        /// <summary>
        /// Handles of running volleys; each finished volley dequeues one, so a nonzero count means
        /// a volley is still in progress.
        /// </summary>
        protected Queue<Coroutine> attackRoutines = new Queue<Coroutine>();
        protected bool IsAttacking => attackRoutines.Count > 0;
        protected bool IsOnCooldown => cooldownRoutine != null;

        protected Vector3 targetPosition = Vector3.zero;
        private Vector3 currentVectorToTarget;
        private Quaternion currentProjectileSpawnRotation;

        protected virtual Quaternion ProjectileSpawnRotation => currentProjectileSpawnRotation;
        /// <summary>
        /// Weapon cooldown scaled by the player's CooldownMultiplier.
        /// </summary>
        protected virtual float CooldownDuration => weaponStats.GetStatValue(StatName.Cooldown) * 
                                                    PlayerStats.GetStatValueOneNotZero(StatName.CooldownMultiplier);
        protected float ProjectileInterval => weaponStats.GetStatValue(StatName.ProjectileInterval);

        protected float ProjectileSpeed => weaponStats.GetStatValueOneNotZero(StatName.ProjectileSpeed) * 
                                           PlayerStats.GetStatValueOneNotZero(StatName.ProjectileSpeedMultiplier);

        protected virtual float AreaOfEffect => weaponStats.GetStatValueOneNotZero(StatName.AreaOfEffect) * 
                                                PlayerStats.GetStatValueOneNotZero(StatName.AreaOfEffectMultiplier);

        protected float EffectDuration => weaponStats.GetStatValue(StatName.Duration) * 
                                          PlayerStats.GetStatValueOneNotZero(StatName.DurationMultiplier);

        protected int Piercing => (int) GetStatFromWeaponAndPlayerAdditive(StatName.Piercing);

        /// <summary>
        /// Example with extraProjectileStatName left at Projectiles: weapon 2 plus player 1 gives
        /// 3. With another stat, weapon value 2, player Projectiles 1 and the player's value of
        /// that stat 1 give 4. The condition keeps the player's Projectiles from being counted
        /// twice.
        /// </summary>
        protected virtual int TotalProjectileAmount => (int) weaponStats.GetStatValue(extraProjectileStatName) + 
                                                       (int) PlayerStats.GetStatValue(StatName.Projectiles) + 
                                                       (extraProjectileStatName != StatName.Projectiles
                                                           ? (int) PlayerStats.GetStatValue(extraProjectileStatName)
                                                           : 0);

        protected virtual void Update()
        {
            if (IsOnCooldown) return;

            if (RefreshTargetPosition())
            {
                Attack();
            }
        }

        private void OnDisable()
        {
            // Stops the cooldown and all volleys, so a re-enabled weapon starts ready to fire.
            ResetRoutines();
        }

        private void ResetRoutines()
        {
            StopAllCoroutines();
            attackRoutines.Clear();
            cooldownRoutine = null;
        }

        protected virtual void Attack()
        {
            // Vector3.down is the no-target marker left by RefreshTargetPosition.
            if (IsOnCooldown || targetPosition == Vector3.down) return;

            cooldownRoutine = StartCoroutine(Cooldown(CooldownDuration));
            QueueAttack();
        }

        protected void QueueAttack()
        {
            attackRoutines.Enqueue(StartCoroutine(DelayedAttack()));
        }

        private void StopAttack()
        {
            if (IsAttacking)
            {
                foreach (Coroutine attackRoutine in attackRoutines)
                {
                    StopCoroutine(attackRoutine);
                }

                attackRoutines.Clear();
            }

            targetPosition = Vector3.down;
        }

        private IEnumerator DelayedAttack()
        {
            // Aim is fixed for the whole volley even if the target moves. Without a muzzle it
            // falls back to world forward.
            Vector3 vectorToTarget = muzzle != null ? (targetPosition - muzzle.position).normalized : Vector3.forward;
            // The vertical part is dropped so projectiles travel level.
            Quaternion rotationTowardsTarget = Quaternion.LookRotation(new Vector3(vectorToTarget.x, 0, vectorToTarget.z));
            for (int i = 0; i < TotalProjectileAmount; i++)
            {
                AbilityMessageBus.InvokeAbilityFire(ability);
                currentVectorToTarget = vectorToTarget;
                currentProjectileSpawnRotation = rotationTowardsTarget;
                SpawnProjectile(i);
                // The interval and the projectile count are read again on every pass, so stat
                // changes apply mid-volley.
                yield return new WaitForSeconds(ProjectileInterval);
            }

            // Drops one handle, so IsAttacking clears once every queued volley has finished.
            attackRoutines.Dequeue();
        }

        private IEnumerator Cooldown(float duration)
        {
            Ticker ticker = new Ticker(duration);

            while (!ticker.Tick(Time.deltaTime))
            {
                // Sends the remaining fraction, from 1 toward 0, for the ability's cooldown
                // display.
                AbilityMessageBus.InvokeRefreshCooldown(ability, ticker.Remaining / duration);
                yield return null;
            }
            
            // Clearing the handle ends IsOnCooldown, so the next Update can fire again.
            cooldownRoutine = null;
        }

        protected virtual void SpawnProjectile(int projectileNumber)
        {
            if (muzzle == null || bulletPrefab == null)
            {
                Debug.LogWarning($"{name} has no muzzle or projectile prefab assigned. Not attacking.");
                return;
            }
            
            // Rotating the aim 90 degrees about up gives the sideways axis. The random factor runs
            // from -1 to 1, times randomSideOffset.
            Vector3 randomSideOffset = Quaternion.AngleAxis(90, Vector3.up) * currentVectorToTarget *
                                       (Random.value * 2 - 1) * this.randomSideOffset;

            // Example: a projectileSpawnOffset of 0.5 puts the bullet half a unit ahead of the
            // muzzle along the aim, plus the side offset.
            Vector3 position = muzzle.position + projectileSpawnOffset * currentVectorToTarget + randomSideOffset;

            AbilityMessageBus.InvokeSpawnBullet(bulletPrefab,
                new ProjectileData(position, ProjectileSpawnRotation, ProjectileSpeed, Damage, CriticalChance, CriticalMultiplier,
                    AreaOfEffect, EffectDuration, Piercing));
            PlayAttackSound();
        }

        protected virtual bool RefreshTargetPosition()
        {
            Pawn currentTarget = FindValidTarget();
            bool foundTarget = currentTarget != null;
            // On failure Vector3.down is stored, so Attack refuses to fire.
            targetPosition = foundTarget ? currentTarget.transform.position : Vector3.down;
            return foundTarget;
        }

        protected virtual Pawn FindValidTarget()
        {
            Vector3 weaponPosition = transform.position;

            // Picks the nearest in-range enemy with clear sight, measured to its edge, or null
            // when none qualifies.
            return Collector<Enemy>.collection
                .Where(e => IsEnemyInRange(e, weaponPosition) && CheckLineOfSight(e, weaponPosition))
                .OrderBy(e => DistanceToPosition(e, weaponPosition)).FirstOrDefault();
        }

        /// <summary>
        /// True when no collider on the obstacle layer lies between the weapon and the enemy's
        /// center.
        /// </summary>
        protected bool CheckLineOfSight(Pawn enemy, Vector3 weaponPosition) =>
            !Physics.Linecast(weaponPosition, enemy.transform.position, (int) LayerMaskProvider.ObstacleLayerMask);
    }
}
