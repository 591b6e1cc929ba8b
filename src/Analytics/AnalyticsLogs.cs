// Plain stand-in for the game's analytics service: writes each event to the console with Debug.Log.
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public static class AnalyticsLogs
    {
        public static void Log(string eventName, params (string key, string value)[] parameters)
        {
            Debug.Log(eventName + " " + string.Join(", ", parameters.Select(parameter => parameter.key + "=" + parameter.value)));
        }
    }
}
