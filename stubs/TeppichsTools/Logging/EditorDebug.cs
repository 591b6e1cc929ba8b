// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using UnityEngine;

namespace TeppichsTools.Logging
{
    public static class EditorDebug
    {
        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
