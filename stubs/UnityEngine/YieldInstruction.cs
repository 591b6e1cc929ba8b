// Part of the stand-in for Unity (not Unity): YieldInstruction, the base of what a coroutine can wait for.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
