/*
 * A timed freeze that calls AddFreeze once when initialized and RemoveFreeze once when terminated,
 * so each instance contributes one matched pair of calls to the receiver.
 */
using Pawn.Effects.CommandPattern;

namespace Pawn.Effects.ConcreteEffects
{
    public class FreezeDurationalEffect : DurationalEffect
    {
        public FreezeDurationalEffect(float duration)
        {
            this.duration = duration;
        }

        /// <summary>
        /// The copy carries only the duration and is a fresh effect that has not been initialized.
        /// </summary>
        public override Effect CreateDuplicate()
        {
            return new FreezeDurationalEffect(duration);
        }
        
        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);
            receiver.AddFreeze();
        }

        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);
            receiver.RemoveFreeze();
        }
    }
}
