// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using UnityEngine;

namespace TeppichsTools.Runtime.Math
{
    public static class VectorExtensions
    {
        public static Vector3 DropY(this Vector3 vector)
        {
            return new Vector3(vector.x, 0f, vector.z);
        }
    }
}
