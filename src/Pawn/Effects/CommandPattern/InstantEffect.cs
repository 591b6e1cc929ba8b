/*
 * Effect that does all its work in a single Execute call against a receiver.
 */
namespace Pawn.Effects.CommandPattern
{
    [System.Serializable]
    public abstract class InstantEffect : Effect
    {
        public abstract void Execute(IEffectReceiver receiver);
    }
}
