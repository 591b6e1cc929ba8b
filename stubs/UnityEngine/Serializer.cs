// Part of the stand-in for Unity (not Unity): what Unity's serializer does for the scripts (filling null
// serializable fields of a created object, and copying serialized fields when instantiating).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly unityAssembly = typeof(Object).Assembly;
        private static readonly Assembly coreAssembly = typeof(object).Assembly;

        internal static object Construct(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return constructor != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void FillNulls(object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.DeclaringType.Assembly == unityAssembly)
                {
                    continue;
                }
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                // A null string field stays null here, while Unity's serializer gives serialized
                // string fields an empty string.
                if (value == null)
                {
                    if (fieldType.IsArray && fieldType.GetArrayRank() == 1)
                    {
                        value = Array.CreateInstance(fieldType.GetElementType(), 0);
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(fieldType);
                    }
                    else if (IsPlainClass(fieldType) && depth < MaxDepth)
                    {
                        value = Construct(fieldType);
                    }
                    else
                    {
                        continue;
                    }
                    field.SetValue(target, value);
                }
                if (depth < MaxDepth && IsPlainClass(value.GetType()))
                {
                    FillNulls(value, depth + 1);
                }
            }
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var context = new Context();
            switch (original)
            {
                case GameObject gameObject:
                    return CloneGameObject(gameObject, parent, context);
                case Component component:
                    CloneGameObject(component.gameObject, parent, context);
                    return context.Map(component);
                case ScriptableObject scriptableObject:
                    var copy = (ScriptableObject)Construct(original.GetType());
                    context.CopyFields(scriptableObject, copy);
                    FillNulls(copy, 0);
                    copy.name = original.name + "(Clone)";
                    Host.Register(copy);
                    return copy;
                default:
                    var other = (Object)Construct(original.GetType());
                    context.CopyFields(original, other);
                    other.name = original.name + "(Clone)";
                    return other;
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, Context context)
        {
            GameObject clone = context.CopyTree(original);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in context.objects)
            {
                if (pair.Key is Component)
                {
                    context.CopyFields(pair.Key, pair.Value);
                }
            }
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
            }
            else
            {
                clone.transform.localPosition = original.transform.position;
                clone.transform.localRotation = original.transform.rotation;
            }
            Host.Refresh(clone);
            return clone;
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var fields = new List<FieldInfo>();
            for (Type current = type; current != null && current.Assembly != coreAssembly && !IsCoreType(current); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (current.Assembly == unityAssembly)
                    {
                        fields.Add(field);
                    }
                    else if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField), false) || field.IsDefined(typeof(SerializeReference), false)))
                    {
                        fields.Add(field);
                    }
                }
            }
            cached = fields.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        private static bool IsCoreType(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)
                || type == typeof(ScriptableObject) || type == typeof(Transform) || type == typeof(GameObject);
        }

        private static bool IsPlainClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.Assembly != coreAssembly
                && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && (type.Assembly == unityAssembly || type.IsDefined(typeof(SerializableAttribute), false));
        }

        private static bool IsDictionary(Type type)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    return true;
                }
            }
            return false;
        }

        private sealed class Context
        {
            internal readonly Dictionary<Object, Object> objects = new Dictionary<Object, Object>();
            private readonly Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            internal Object Map(Object original)
            {
                return objects.TryGetValue(original, out Object clone) ? clone : original;
            }

            internal GameObject CopyTree(GameObject original)
            {
                var clone = new GameObject(original.name);
                clone.SetActiveSelfSilently(original.activeSelf);
                clone.layer = original.layer;
                Transform source = original.transform;
                Transform target = source.GetType() == typeof(Transform) ? clone.transform : clone.ReplaceTransform(source.GetType());
                target.localPosition = source.localPosition;
                target.localRotation = source.localRotation;
                target.localScale = source.localScale;
                objects[original] = clone;
                objects[source] = target;
                foreach (Component component in original.components)
                {
                    if (component is Transform)
                    {
                        continue;
                    }
                    var copy = (Component)Construct(component.GetType());
                    clone.Attach(copy);
                    if (component is Behaviour behaviour)
                    {
                        ((Behaviour)copy).enabledValue = behaviour.enabled;
                    }
                    objects[component] = copy;
                }
                foreach (Transform child in source.children)
                {
                    Transform childClone = CopyTree(child.gameObject).transform;
                    childClone.parentTransform = target;
                    target.children.Add(childClone);
                }
                return clone;
            }

            internal void CopyFields(object source, object target)
            {
                foreach (FieldInfo field in SerializedFields(source.GetType()))
                {
                    if (TryCopy(field.GetValue(source), out object value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }

            private bool TryCopy(object value, out object result)
            {
                result = value;
                if (value == null || value is string)
                {
                    return true;
                }
                if (value is Object unityObject)
                {
                    result = Map(unityObject);
                    return true;
                }
                if (value is Delegate)
                {
                    return false;
                }
                Type type = value.GetType();
                if (type.IsValueType)
                {
                    // A struct type without SerializableAttribute is still copied whole by value
                    // here, while Unity does not serialize such struct fields, so its clone keeps
                    // their default value.
                    if (type.IsPrimitive || type.IsEnum || type.Assembly == coreAssembly || type.Assembly == unityAssembly
                        || !type.IsDefined(typeof(SerializableAttribute), false))
                    {
                        return true;
                    }
                    result = Activator.CreateInstance(type);
                    CopyFields(value, result);
                    return true;
                }
                // The copies table makes every reference to the same plain class object map to one
                // shared copy. Unity keeps such sharing only for SerializeReference fields. For
                // ordinary serialized fields, Unity gives each reference its own copy.
                if (copies.TryGetValue(value, out result))
                {
                    return true;
                }
                if (type.IsArray)
                {
                    if (type.GetArrayRank() != 1)
                    {
                        return false;
                    }
                    var source = (Array)value;
                    Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                    copies[value] = array;
                    for (int i = 0; i < source.Length; i++)
                    {
                        array.SetValue(CopyElement(source.GetValue(i)), i);
                    }
                    result = array;
                    return true;
                }
                // Dictionaries are copied entry by entry here, while Unity does not serialize
                // Dictionary fields, so an instantiated object in Unity does not get the
                // original's entries.
                if (IsDictionary(type))
                {
                    var dictionary = (IDictionary)Construct(type);
                    copies[value] = dictionary;
                    foreach (DictionaryEntry entry in (IDictionary)value)
                    {
                        dictionary[CopyElement(entry.Key)] = CopyElement(entry.Value);
                    }
                    CopyFields(value, dictionary);
                    result = dictionary;
                    return true;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    copies[value] = list;
                    foreach (object element in (IList)value)
                    {
                        list.Add(CopyElement(element));
                    }
                    result = list;
                    return true;
                }
                if (IsPlainClass(type))
                {
                    result = Construct(type);
                    copies[value] = result;
                    CopyFields(value, result);
                    return true;
                }
                result = null;
                return false;
            }

            private object CopyElement(object element)
            {
                return TryCopy(element, out object copy) ? copy : element;
            }
        }
    }
}
