/*
 * Adds chain branches after the last bolt of each volley. From each primary target, up to
 * maxSpread bolts jump to the nearest unstruck enemies within spreadRange, at reduced damage.
 * Branch targets join targetMemory, so they are also never hit twice in a volley.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Enemies;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatLightningGauntletVoltage : WeaponCombatLightningGauntlet
    {
        [SerializeField]
        private int maxSpread = 2;

        [SerializeField]
        private float spreadRange = 10;

        [SerializeField]
        private float spreadDamageMultiplier = 0.5f;

        protected override void SpawnProjectile(int projectileNumber)
        {
            base.SpawnProjectile(projectileNumber);

            if (targetMemory.Last() == null) return;

            // Runs only after the final projectile, when all primary targets are known.
            if (projectileNumber == TotalProjectileAmount - 1)
            {
                GenerateLightningBranches();
            }
        }

        private void GenerateLightningBranches()
        {
            // Copied because AddClosestTarget appends to targetMemory, which would break
            // enumeration over that same list.
            List<Enemy> baseTargets = new List<Enemy>(targetMemory);
            foreach (Enemy enemy in baseTargets)
            {
                for (int i = 0; i < maxSpread; i++)
                {
                    AddClosestTarget(enemy.transform.position);

                    // Last is the result of this attempt; it is null when no enemy qualified.
                    Enemy chainTarget = targetMemory.Last();
                    if (chainTarget == null) continue;

                    LightningGauntletData data = LightningGauntletData;
                    data.sourceTransform = enemy.transform;
                    // Example: damage 20 with a multiplier of 0.5 gives 10 per branch.
                    data.baseDamage *= spreadDamageMultiplier;
                    SpawnLightningBolt(data, chainTarget);
                }
            }
        }

        protected void AddClosestTarget(Vector3 sourcePosition)
        {
            Enemy closestTarget = Collector<Enemy>.collection
                .Where(e => DistanceToPosition(e, sourcePosition) < spreadRange && CheckLineOfSight(e, sourcePosition) && !targetMemory.Contains(e))
                .OrderBy(e => DistanceToPosition(e, sourcePosition)).FirstOrDefault();

            //Also add null targets, as we don't want lightning bolts at this location
            targetMemory.Add(closestTarget);
        }
    }
}
