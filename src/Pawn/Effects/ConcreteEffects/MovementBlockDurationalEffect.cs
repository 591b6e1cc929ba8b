/*
 * Blocks movement for a set time by calling AddMovementBlock when initialized and
 * RemoveMovementBlock when terminated, one matched pair per instance.
 */
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class MovementBlockDurationalEffect : DurationalEffect
    {
        public MovementBlockDurationalEffect(float duration)
        {
            this.duration = duration;
        }

        /// <summary>
        /// The copy carries only the duration, so it is initialized and terminated independently of
        /// this one.
        /// </summary>
        public override Effect CreateDuplicate()
        {
            return new MovementBlockDurationalEffect(duration);
        }
        
        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);
            receiver.AddMovementBlock();
        }

        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);
            receiver.RemoveMovementBlock();
        }
    }
}
