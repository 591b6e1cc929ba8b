/*
 * Returns the x and z offset between two points and drops y, so (1,0,2) to (4,5,6) gives (3,4).
 */
using UnityEngine;

namespace Core.Math
{
    public static class VectorHelper
    {
        public static Vector2 GetDirectionXY(Vector3 from, Vector3 to)
        {
            return new Vector2(to.x - from.x, to.z - from.z);
        }
    }
}
