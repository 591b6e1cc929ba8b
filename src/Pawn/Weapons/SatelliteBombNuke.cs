/*
 * Splits a satellite bomb's area damage into an inner circle and an outer ring. Targets in the
 * inner circle take multiplied damage, and everything else in the outer area takes normal damage.
 * The inner radius is derived from the outer area, so the two stay in proportion.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using UnityEngine;
using UnityEngine.VFX;

namespace Pawn.Weapons
{
    public class SatelliteBombNuke : SatelliteBomb
    {
        [SerializeField]
        [Range(.05f, 1)]
        private float centerAreaMultiplier = .25f;

        [SerializeField]
        [Range(1, 10)]
        private float centerAreaDamageMultiplier = 2;
        
        [SerializeField]
        protected CircleAreaTargetFinder centerAreaTargetFinder;

        [SerializeField]
        private VisualEffect telegraph;

        /// <summary>
        /// Keeps the editor in sync: the inner finder's range follows the outer range, and the
        /// telegraph effect receives the ratio itself as InnerRadius.
        /// </summary>
        private void OnValidate()
        {
            centerAreaTargetFinder.range = circleAreaTargetFinder.range*centerAreaMultiplier;
            telegraph.SetFloat("InnerRadius", centerAreaMultiplier);
        }

        protected override void DoAreaDamage()
        {
            // Example: an areaOfEffect of 4 with a multiplier of .25 gives an inner range of 2.
            centerAreaTargetFinder.range = bombData.areaOfEffect * 2f * centerAreaMultiplier;
            IEnumerable<EffectInvoker> centerTargets = centerAreaTargetFinder.FindTargets().ToList();
            // Outer targets leave out inner ones, so no target is damaged twice. ToList fixes both
            // sets before any effect is added.
            IEnumerable<EffectInvoker> outerTargets = circleAreaTargetFinder.FindTargets().Where(x => !centerTargets.Contains(x)).ToList();

            foreach (EffectInvoker target in centerTargets)
            {
                // Example: a base damage of 10 with a multiplier of 2 deals 20 before the critical
                // roll.
                target.AddEffect(new CriticalDamageEffect(bombData.baseDamage*centerAreaDamageMultiplier, bombData.criticalChance, bombData.criticalMultiplier));
            }

            foreach (EffectInvoker target in outerTargets)
            {
                target.AddEffect(new CriticalDamageEffect(bombData.baseDamage, bombData.criticalChance, bombData.criticalMultiplier));
            }
        }
    }
}
