/*
 * Plain value for one grenade flight: start and end points, launch angle, height offset and impact
 * time.
 */
using UnityEngine;

namespace Pawn.Ultimates.ConcreteUltimates.Parts
{
    public struct FlameGrenadeFlyerData
    {
        public float timeToImpact;
        public float projectileStartAngleInDegrees;
        public float projectileStartYOffset;
        public Vector3 startLocation;
        public Vector3 endLocation;
    }
}
