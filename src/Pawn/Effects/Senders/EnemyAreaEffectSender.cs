/*
 * Effect sender that targets the EffectInvoker of each collected enemy whose hit radius reaches
 * within range of this object.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Enemies;
using UnityEngine;

namespace Pawn.Effects.Senders
{
    public class EnemyAreaEffectSender : CommandPattern.EffectSender
    {
        [SerializeField] [Range(.1f, 5)]
        private float range = 2;

        private bool IsInRange(Enemy attackingEnemy)
        {
            // Subtracting the hit radius measures to the enemy's edge. At distance 3 with radius
            // 1.5, the result is 1.5, so the enemy counts for a range of 2.
            return Vector3.Distance(transform.position, attackingEnemy.transform.position) - attackingEnemy.getHitRadius <= range;
        }

        public override IEnumerable<EffectInvoker> FindInvokers()
        {
            return Collector<Enemy>.collection
                .Where(IsInRange)
                .Select(enemy => enemy.effectInvoker);
        }
    }
}
