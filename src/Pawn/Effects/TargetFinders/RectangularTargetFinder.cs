/*
 * Box-shaped area that reaches length units forward from this object and width/2 to each side of
 * it.
 */
using TeppichsTools.Runtime.Math;
using UnityEngine;

namespace Pawn.Effects.TargetFinders
{
    public class RectangularTargetFinder : AreaTargetFinder
    {
        [SerializeField] [Min(.1f)]
        public float length;
        [SerializeField] [Min(.1f)]
        public float width;

        protected override bool IsInRange(Vector3 position, float getHitRadius)
        {
            var deltaPos = position - transform.position;

            // Turns the offset into this object's local frame, so the box turns with the object.
            var relativePos = (Quaternion.Inverse(transform.rotation) * deltaPos).DropY();
            // The hit radius widens only the sides, not the front or back ends. With width 2 and
            // radius 0.5, a target 1.4 to the side still counts.
            return
                relativePos.z >= 0 &&
                relativePos.z <= length &&
                width / 2 + getHitRadius >= Mathf.Abs(relativePos.x);
        }
    }
}
