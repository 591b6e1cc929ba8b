/*
 * Durational effect that slows enemies rather than its receiver. On the first tick it adds one
 * percent-multiplier movement speed modifier to every enemy currently collected. On termination it
 * removes that same modifier instance from every enemy collected at that moment. Enemies that
 * appear while it runs are not slowed.
 */
using Pawn.Enemies;
using Pawn.Effects.CommandPattern;
using Pawn.Stats;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [System.Serializable]
    public class TimeSlowDurationalEffect : DurationalEffect
    {
        private float multiplier;
        private Modifier modifier;
        public TimeSlowDurationalEffect(float duration, float multiplier)
        {
            this.duration = duration;
            this.multiplier = multiplier;
        }
        public override Effect CreateDuplicate() => new TimeSlowDurationalEffect(duration, multiplier);

        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);
            
            // One shared instance is used, so the removal in Terminate can match it on each enemy.
            modifier = new Modifier(multiplier, ModifierType.PercentMult);
            foreach (var enemy in Collector<Enemy>.collection)
            {
                enemy.AddModifier(StatName.MovementSpeed, modifier);
            }
        }

        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);

            foreach (var enemy in Collector<Enemy>.collection)
            {
                enemy.RemoveModifier(StatName.MovementSpeed, modifier);
            }
        }
    }
}
