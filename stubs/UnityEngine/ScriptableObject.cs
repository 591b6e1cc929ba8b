// Part of the stand-in for Unity (not Unity): ScriptableObject, a data object outside any GameObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool running;

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Serializer.Construct(type);
            Serializer.FillNulls(instance, 0);
            Host.Register(instance);
            return instance;
        }
    }
}
