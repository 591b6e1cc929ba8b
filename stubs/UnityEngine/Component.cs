// Part of the stand-in for Unity (not Unity): Component, a part of a GameObject.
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
    }
}
