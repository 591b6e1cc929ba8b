/*
 * Root of every effect; CreateDuplicate yields a separate instance, so per-effect state is not
 * shared.
 */
namespace Pawn.Effects.CommandPattern
{
    [System.Serializable]
    public abstract class Effect
    {
        public abstract Effect CreateDuplicate();
    }
}
