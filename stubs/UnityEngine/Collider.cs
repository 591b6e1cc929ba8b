// Part of the stand-in for Unity (not Unity): the collider shapes a scene here needs, as plain geometry for the
// Physics queries (no simulation). A capsule stands upright; a box turns with its transform; scale is not applied.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Distance along the ray (direction of length 1) to where it enters the shape; a ray starting inside finds nothing.
        internal abstract bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance);

        internal abstract bool Overlaps(Vector3 position, float radius);
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        public float height
        {
            get => m_Height;
            set => m_Height = value;
        }

        /// <summary>
        /// The centre offset turns with the transform but the axis always points world up, unlike
        /// Unity, where the whole capsule turns with its transform.
        /// </summary>
        private Vector3 Bottom => transform.position + transform.rotation * m_Center - Vector3.up * Mathf.Max(m_Height / 2f - m_Radius, 0f);

        private Vector3 Top => Bottom + Vector3.up * Mathf.Max(m_Height - 2f * m_Radius, 0f);

        internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Vector3 bottom = Bottom;
            Vector3 top = Top;
            if (Overlaps(origin, 0f))
            {
                distance = 0f;
                return false;
            }
            distance = float.PositiveInfinity;
            // the side of the upright cylinder
            float a = direction.x * direction.x + direction.z * direction.z;
            float ox = origin.x - bottom.x;
            float oz = origin.z - bottom.z;
            float b = ox * direction.x + oz * direction.z;
            float c = ox * ox + oz * oz - m_Radius * m_Radius;
            if (a > 0f && b * b - a * c >= 0f)
            {
                float t = (-b - Mathf.Sqrt(b * b - a * c)) / a;
                float y = origin.y + t * direction.y;
                if (t >= 0f && y >= bottom.y && y <= top.y)
                {
                    distance = t;
                }
            }
            // the two caps
            foreach (Vector3 sphere in new[] { bottom, top })
            {
                Vector3 offset = origin - sphere;
                float half = Vector3.Dot(offset, direction);
                float discriminant = half * half - (offset.sqrMagnitude - m_Radius * m_Radius);
                if (discriminant >= 0f)
                {
                    float t = -half - Mathf.Sqrt(discriminant);
                    if (t >= 0f && t < distance)
                    {
                        distance = t;
                    }
                }
            }
            return distance <= maxDistance;
        }

        internal override bool Overlaps(Vector3 position, float radius)
        {
            Vector3 bottom = Bottom;
            Vector3 axis = Top - bottom;
            float along = axis.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - bottom, axis) / axis.sqrMagnitude) : 0f;
            return (position - (bottom + axis * along)).magnitude <= m_Radius + radius;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        // a world point in the box's own axes, measured from its centre
        private Vector3 ToLocal(Vector3 point)
        {
            return Quaternion.Inverse(transform.rotation) * (point - transform.position) - m_Center;
        }

        internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Vector3 localOrigin = ToLocal(origin);
            Vector3 localDirection = Quaternion.Inverse(transform.rotation) * direction;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float half = m_Size[axis] / 2f;
                if (localDirection[axis] == 0f)
                {
                    if (Mathf.Abs(localOrigin[axis]) > half)
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - localOrigin[axis]) / localDirection[axis];
                float t2 = (half - localOrigin[axis]) / localDirection[axis];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            distance = enter;
            return enter >= 0f && enter <= exit && enter <= maxDistance;
        }

        internal override bool Overlaps(Vector3 position, float radius)
        {
            Vector3 local = ToLocal(position);
            Vector3 outside = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                outside[axis] = Mathf.Max(Mathf.Abs(local[axis]) - m_Size[axis] / 2f, 0f);
            }
            return outside.magnitude <= radius;
        }
    }
}
