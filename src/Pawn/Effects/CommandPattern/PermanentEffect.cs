/*
 * Effect with no timing, applied to a receiver and later undone through Discard.
 */
namespace Pawn.Effects.CommandPattern
{
    [System.Serializable]
    public abstract class PermanentEffect : Effect
    {
        public abstract void Apply(IEffectReceiver receiver);

        public abstract void Discard(IEffectReceiver receiver);
    }
}
