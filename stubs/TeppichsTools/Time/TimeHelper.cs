// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
namespace TeppichsTools.Time
{
    public static class TimeHelper
    {
        public static float DeltaTime => UnityEngine.Time.deltaTime;
    }
}
