// Part of the stand-in for Unity (not Unity): Physics as plain geometric queries against the enabled colliders of
// active objects whose layer is in the mask; no simulation (no rigidbodies, triggers or collision messages).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2,
    }

    /// <summary>
    /// Holds only point and distance; Unity's RaycastHit also carries normal, collider, transform
    /// and other hit data, which this stub does not fill.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// queryTriggerInteraction is ignored here, and in CheckSphere too; in Unity it decides
        /// whether trigger colliders can be hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            Vector3 unit = direction.normalized;
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider collider in Colliders(layerMask))
            {
                if (collider.Raycast(origin, unit, nearest, out float distance))
                {
                    nearest = distance;
                    found = true;
                }
            }
            if (found)
            {
                hitInfo = new RaycastHit { point = origin + unit * nearest, distance = nearest };
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            foreach (Collider collider in Colliders(layerMask))
            {
                if (collider.Overlaps(position, radius))
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (GameObject gameObject in Host.gameObjects)
            {
                if (gameObject.activeInHierarchy && (layerMask & (1 << gameObject.layer)) != 0)
                {
                    foreach (Collider collider in gameObject.GetComponents<Collider>())
                    {
                        if (collider.enabled)
                        {
                            yield return collider;
                        }
                    }
                }
            }
        }
    }
}
