// Part of the stand-in for Unity (not Unity): WaitForEndOfFrame, a coroutine wait until the frame's end.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
