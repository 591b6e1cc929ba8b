/*
 * Drops missiles around one target and damages enemies where each lands. Initialize stores the
 * data and resets the landed count, and it must come before LaunchMissile. Once as many missiles
 * have landed as projectileCount, the object switches itself off.
 */
using System.Linq;
using Pawn.Effects.ConcreteEffects;
using Pawn.Enemies;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Weapons
{
    public class MissileRain : MonoBehaviour
    {
        [SerializeField]
        private PathfollowingMissile missilePrefab;

        [SerializeField, Range(0, 10)]
        private float targetSpread = 2f;

        private MissileRainData missileRainData;
        private int landedMissiles;

        public void Initialize(MissileRainData missileRainData)
        {
            this.missileRainData = missileRainData;
            landedMissiles = 0;
        }

        public void LaunchMissile()
        {
            // The x and z offsets each fall within ±targetSpread: with a spread of 2, a target at
            // (10, 0, 5) gives a point between (8, 0, 3) and (12, 0, 7).
            Vector3 impactPosition = missileRainData.targetPosition +
                                     new Vector3(Random.Range(-targetSpread, targetSpread), 0, Random.Range(-targetSpread, targetSpread));

            PathfollowingMissile missile = Singleton<PrefabObjectPoolProvider<PathfollowingMissile>>.Instance.Next(missilePrefab);
            // The pool hands the missile back active; keeping it off until it is placed and
            // initialized lets its enabling see the new data.
            missile.gameObject.SetActive(false);
            missile.transform.position = impactPosition;
            missile.Initialize(missileRainData.lifetime, missileRainData.sourcePosition, missileRainData.areaOfEffect);
            missile.OnMissileImpact += OnImpact;
            missile.gameObject.SetActive(true);

            void OnImpact()
            {
                // Pooled missiles are reused, so the handler removes itself to run once per
                // launch.
                missile.OnMissileImpact -= OnImpact;
                DamageEnemiesAround(impactPosition);

                landedMissiles++;
                if (landedMissiles >= missileRainData.projectileCount)
                    gameObject.SetActive(false);
            }
        }

        private void DamageEnemiesAround(Vector3 impactPosition)
        {
            // An enemy is hit when its hit radius reaches into the area: with area 3, radius 0.5
            // and distance 3.4, the test gives 2.9 ≤ 3. The matches are copied before the effects
            // are applied.
            foreach (Enemy enemy in Collector<Enemy>.collection
                         .Where(e => Vector3.Distance(e.transform.position, impactPosition) - e.getHitRadius <= missileRainData.areaOfEffect)
                         .ToList())
            {
                enemy.effectInvoker.AddEffect(new CriticalDamageEffect(missileRainData.baseDamage,
                    missileRainData.criticalChance, missileRainData.criticalMultiplier));
            }
        }
    }
}
