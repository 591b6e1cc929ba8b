/*
 * A value bundle for one missile volley: source and target positions, lifetime, speed, damage,
 * crit, area, spacing interval and projectile count, copied together.
 */
using UnityEngine;

namespace Pawn.Weapons
{
    public struct MissileRainData
    {
        public Vector3 targetPosition;
        public Vector3 sourcePosition;
        public float lifetime;
        public float projectileSpeed;
        public float effectDuration;
        public float baseDamage;
        public float criticalChance;
        public float criticalMultiplier;
        public float areaOfEffect;
        public float interval;
        public float projectileCount;
    }
}
