/*
 * A serializable value holding a grenade's target location, timing, explosion and flame damage,
 * area, crit and knockback settings, passed whole as one copy.
 */
using UnityEngine;

namespace Pawn.Ultimates.ConcreteUltimates.Parts
{
    [System.Serializable]
    public struct FlameGrenadeData
    {
        public Vector3 location;
        public float initialDelay;
        public float completeDuration;
        public float flameInterval;
        public float explosionDamage;
        public float flameDamage;
        public float areaRange;
        public float critChance;
        public float critMultiplier;
        public float knockbackDuration;
        public float knockbackVelocity;
    }
}
