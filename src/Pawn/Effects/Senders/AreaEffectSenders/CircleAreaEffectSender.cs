/*
 * A round area: a position counts as in range when its straight-line distance from this object is
 * at most range, with the edge included.
 */
using UnityEngine;

namespace Pawn.Effects.Senders.AreaEffectSenders
{
    public class CircleAreaEffectSender : AreaEffectSender
    {
        [SerializeField, Range(0.1f, 50f)] public float range = 2f;

        protected override bool IsInRange(Vector3 position)
        {
            return Vector3.Distance(transform.position, position) <= range;
        }
    }
}
