/*
 * Chooses the effect invokers inside an area whose shape each subclass defines through IsInRange.
 * A sender hostile to the player returns at most the player's invoker. Otherwise it gathers every
 * collected enemy and destructible in range.
 */
using System.Linq;
using System.Collections.Generic;
using Collector;
using Pawn.Enemies;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Effects.Senders.AreaEffectSenders
{
    public abstract class AreaEffectSender : Effects.CommandPattern.EffectSender
    {
        [SerializeField]
        private bool isHostileToPlayer;
        
        protected abstract bool IsInRange(Vector3 position);

        public override IEnumerable<EffectInvoker> FindInvokers()
        {
            if (isHostileToPlayer)
            {
                var invokers = new List<EffectInvoker>();
                if (IsInRange(Player.Player.playerTransform.position))
                    invokers.Add(Player.Player.player.effectInvoker);
                return invokers;
            }

            // Union drops any invoker that appears in both lists. The Where filters are lazy, so
            // IsInRange runs when the caller enumerates the result, not here.
            return FindEnemies()
                .Select(enemy => enemy.effectInvoker)
                .Union(
                    FindDestructibles()
                        .Select(d => d.effectInvoker)
                    );
        }

        private IEnumerable<Enemy> FindEnemies()
        {
            return Collector<Enemy>.collection.Where(x =>
                IsInRange(x.transform.position));
        }
        private IEnumerable<Destructible> FindDestructibles()
        {
            return Collector<Destructible>.collection.Where(d =>
                IsInRange(d.Transform.position));
        }
    }
}
