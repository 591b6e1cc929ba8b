// Part of the stand-in for Unity (not Unity): Debug, logging to the console; drawing is a no-op.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
