/*
 * Target finder for shapes: subclasses decide whether a point with a hit radius lies in the area.
 * FindTargets applies that test to the player alone when the finder is hostile to the player.
 * Otherwise it applies it to every collected enemy and destructible. The hostility flag can be
 * switched at runtime through SetPlayerHostility.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pawn.Enemies;
using Pawn.Player;

namespace Pawn.Effects.TargetFinders
{
    public abstract class AreaTargetFinder : TargetFinder
    {
        [SerializeField]
        private bool isHostileToPlayer = false;
        protected abstract bool IsInRange(Vector3 position, float getHitRadius);

        protected bool IsInRange(Pawn pawn)
        {
            return IsInRange(pawn.transform.position, pawn.getHitRadius);
        }

        public override IEnumerable<EffectInvoker> FindTargets()
        {
            if (isHostileToPlayer)
            {
                List<EffectInvoker> temporary = new List<EffectInvoker>();
                // When hostile, enemies and destructibles are never returned, only the player if
                // the player is in range.
                if (IsInRange(Player.Player.player))
                {
                    temporary.Add(Player.Player.player.effectInvoker);
                }             
                return temporary;
            }

            // Union removes duplicate invokers across the enemy and destructible results.
            return Collector<Enemy>.collection
                .Where(e => IsInRange(e))
                .Select(enemy => enemy.effectInvoker)
                .Union(
                    Collector<Destructible>.collection
                        .Where(d => IsInRange(d.Transform.position, d.getHitRadius))
                        .Select(d => d.effectInvoker));
        }

        public IEnumerable<EffectInvoker> FindTargetsWithoutSelf()
        {  
            // Leaves out any invoker on the finder's own game object, so a pawn using an area
            // around itself doesn't target itself.
            return FindTargets().Where(e => e.gameObject != gameObject);
        }

        public void SetPlayerHostility(bool value)
        {
            isHostileToPlayer = value;
        }
    }
}
