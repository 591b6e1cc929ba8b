/*
 * Durational effect that calls AddStun on the receiver on its first tick and RemoveStun once the
 * duration ends, one call of each per run. CreateDuplicate copies only the duration.
 */
using Pawn.Effects.CommandPattern;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class StunDurationalEffect : DurationalEffect
    {
        public StunDurationalEffect(float duration)
        {
            this.duration = duration;
        }
        public override Effect CreateDuplicate() => new StunDurationalEffect(duration);

        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);
            receiver.AddStun();
        }

        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);
            receiver.RemoveStun();
        }
    }
}
