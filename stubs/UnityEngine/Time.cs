// Part of the stand-in for Unity (not Unity): Time, advanced by Host.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time => (float)Host.time;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; } = 0.02f;

        public static int frameCount { get; internal set; }
    }
}
