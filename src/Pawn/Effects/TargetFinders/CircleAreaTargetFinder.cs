/*
 * Round area: a target counts when its distance from this object, minus its hit radius, is at most
 * range.
 */
using UnityEngine;

namespace Pawn.Effects.TargetFinders
{
    public class CircleAreaTargetFinder : AreaTargetFinder
    {
        [SerializeField] [Range(.1f, 50)]
        public float range = 2;

        protected override bool IsInRange(Vector3 position, float getHitRadius)
        {
            return Vector3.Distance(transform.position, position) - getHitRadius <= range;
        }
    }
}
