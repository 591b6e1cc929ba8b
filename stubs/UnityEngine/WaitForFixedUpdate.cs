// Part of the stand-in for Unity (not Unity): WaitForFixedUpdate, a coroutine wait until the next fixed step.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
