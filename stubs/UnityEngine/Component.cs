// Part of the stand-in for Unity (not Unity): Component, a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool validated;
        internal bool awoken;
        internal bool running;
        internal bool started;
        internal bool removing;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }
}
