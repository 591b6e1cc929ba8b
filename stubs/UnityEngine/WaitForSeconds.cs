// Part of the stand-in for Unity (not Unity): WaitForSeconds, a coroutine wait in scaled time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
