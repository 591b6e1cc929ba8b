/*
 * Strikes random enemies with pooled lightning bolts, one new enemy per projectile in a volley.
 * targetMemory holds the enemies struck in the current volley, so the random pick skips them and
 * no enemy is hit twice. The memory is cleared at the start of each volley.
 */
using Core.Creation;
using Pawn.Enemies;
using Pawn.Spawning;
using System.Collections.Generic;
using System.Linq;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatLightningGauntlet : WeaponCombatProjectile
    {
        [SerializeField]
        private LightningGauntlet lightningGauntletPrefab;

        protected List<Enemy> targetMemory = new List<Enemy>();
        /// <summary>
        /// Each read builds a new data object from the current stats. activeDuration is the inverse
        /// of projectile speed, so a speed of 4 gives 0.25 seconds.
        /// </summary>
        protected LightningGauntletData LightningGauntletData => new LightningGauntletData
        {
            sourceTransform = transform,
            activeDuration = 1f / ProjectileSpeed,
            baseDamage = Damage,
            criticalChance = CriticalChance,
            criticalMultiplier = CriticalMultiplier,
            effectDuration = EffectDuration
        };

        protected override void Attack()
        {
            base.Attack();
            // Plays one sound per volley rather than one per bolt.
            PlayAttackSound();
        }

        protected override void SpawnProjectile(int projectileNumber)
        {
            //Clear previous targets
            if (projectileNumber == 0 && targetMemory.Count > 0)
            {
                targetMemory.Clear();
            }

            //Add new random target
            AddRandomTarget();

            //Spawn Lightning Bolt
            if (projectileNumber >= targetMemory.Count || targetMemory.Last() == null) return;

            // Reached only when this step added a target. Example: with three projectiles and two
            // reachable enemies, the third step adds nothing, the count stays 2, and the test 2 >=
            // 2 returns. The count test also keeps Last from running on an empty list.
            SpawnLightningBolt(LightningGauntletData, targetMemory.Last());
        }

        protected void SpawnLightningBolt(LightningGauntletData data, Enemy target)
        {
            LightningGauntlet lightningGauntlet = Singleton<PrefabObjectPoolProvider<LightningGauntlet>>.Instance.Next(lightningGauntletPrefab);
            lightningGauntlet.lightningGauntletData = data;
            lightningGauntlet.Initialize(target);
        }

        protected void AddRandomTarget()
        {
            Vector3 weaponPosition = transform.position;
            List<Enemy> potentialTargets = Collector<Enemy>.collection
                .Where(e => IsEnemyInRange(e, weaponPosition) && CheckLineOfSight(e, weaponPosition) && !targetMemory.Contains(e))
                .ToList();
            if (potentialTargets != null && potentialTargets.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so the index is always
                // valid.
                int randomIndex = Random.Range(0, potentialTargets.Count);
                targetMemory.Add(potentialTargets[randomIndex]);
            }
        }
    }
}
