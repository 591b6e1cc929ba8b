// Part of the stand-in for Unity (not Unity): PlayerPrefs kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return s_Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static void DeleteAll()
        {
            s_Values.Clear();
        }
    }
}
