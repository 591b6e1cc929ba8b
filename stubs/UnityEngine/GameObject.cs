// Part of the stand-in for Unity (not Unity): GameObject, a named holder of components in the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroying;
        private Transform transformComponent;
        private bool activeSelfValue = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            Attach(transformComponent);
            Host.gameObjects.Add(this);
        }

        public Transform transform => transformComponent;

        public bool activeSelf => activeSelfValue;

        public int layer { get; set; }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transformComponent.parentTransform;
                return !destroying && activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private readonly List<Type> adding = new List<Type>();

        public Component AddComponent(Type componentType)
        {
            // a requirement met by a component being added right now (Movement requires the Pawn that requires it) is met
            adding.Add(componentType);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = require.m_Type0;
                if (required != null && GetComponent(required) == null && !adding.Exists(required.IsAssignableFrom))
                {
                    AddComponent(required);
                }
            }
            adding.Remove(componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ReplaceTransform(componentType);
            }
            var component = (Component)Serializer.Construct(componentType);
            Serializer.FillNulls(component, 0);
            Attach(component);
            if (activeInHierarchy)
            {
                component.validated = true;
                Host.Send(component, "OnValidate");
                Host.Sync(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transformComponent.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        internal void SetActiveSelfSilently(bool value)
        {
            activeSelfValue = value;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        internal Transform ReplaceTransform(Type transformType)
        {
            if (transformComponent.GetType() == transformType)
            {
                return transformComponent;
            }
            Transform old = transformComponent;
            var replacement = (Transform)Serializer.Construct(transformType);
            replacement.owner = this;
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            replacement.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = replacement;
                replacement.children.Add(child);
            }
            components[components.IndexOf(old)] = replacement;
            transformComponent = replacement;
            old.destroyed = true;
            return replacement;
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in transformComponent.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }
    }
}
