/*
 * Grants timed invulnerability by calling AddInvulnerable when the effect is initialized and
 * RemoveInvulnerable when it is terminated, one matched pair per instance.
 */
using Pawn.Effects.CommandPattern;

namespace Pawn.Effects.ConcreteEffects
{
    public class InvulnerableDurationalEffect : DurationalEffect
    {
        public InvulnerableDurationalEffect(float duration)
        {
            this.duration = duration;
        }
        
        public override Effect CreateDuplicate()
        {
            return new InvulnerableDurationalEffect(duration);
        }
        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);
            receiver.AddInvulnerable();
        }

        /// <summary>
        /// InvulnerablePermanentEffect uses the same receiver calls, so both kinds can be active at
        /// once, each paired with its own removal.
        /// </summary>
        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);
            receiver.RemoveInvulnerable();
        }
    }
}
