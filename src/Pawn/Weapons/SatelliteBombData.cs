/*
 * Value carrying one bomb's position, speed, damage, crit chance and multiplier, area and
 * duration.
 */
using UnityEngine;

namespace Pawn.Weapons
{
    public struct SatelliteBombData
    {
        public Vector3 position;
        public float speed;
        public float baseDamage;
        public float criticalChance;
        public float criticalMultiplier;
        public float areaOfEffect;
        public float duration;
    }
}
