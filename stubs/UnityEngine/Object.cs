// Part of the stand-in for Unity (not Unity): UnityEngine.Object; a destroyed object compares equal to null.
namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component component ? component.gameObject.name : objectName;
            set
            {
                if (this is Component component)
                {
                    component.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Serializer.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Serializer.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Host.ScheduleDestroy(obj);
            }
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        /// <summary>
        /// Only these operators and the bool conversion treat a destroyed object as null here;
        /// Equals is not overridden, unlike Unity, whose Object.Equals compares the same way as ==.
        /// </summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }
    }
}
