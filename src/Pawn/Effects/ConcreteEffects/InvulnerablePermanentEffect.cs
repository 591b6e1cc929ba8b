/*
 * Invulnerability with no timer: Apply adds it and Discard removes it, so it lasts until whoever
 * holds the effect discards it.
 */
using Pawn.Effects.CommandPattern;

namespace Pawn.Effects.ConcreteEffects
{
    public class InvulnerablePermanentEffect : PermanentEffect
    {
        public override Effect CreateDuplicate()
        {
            return new InvulnerablePermanentEffect();
        }

        public override void Apply(IEffectReceiver receiver)
        {
            receiver.AddInvulnerable();
        }

        public override void Discard(IEffectReceiver receiver)
        {
            receiver.RemoveInvulnerable();
        }
    }
}
