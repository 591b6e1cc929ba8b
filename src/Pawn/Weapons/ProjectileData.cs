/*
 * Value type bundling the launch parameters for a projectile. Only position, rotation, speed and
 * damage are required. The rest default to no crit chance, a ×1 crit multiplier, area 1, zero
 * duration, no piercing, not hostile to the player, no sender and no fading.
 */
using UnityEngine;

namespace Pawn.Weapons
{
    /// <summary>
    /// default(ProjectileData) and new ProjectileData() bypass the constructor defaults and leave
    /// criticalMultiplier and areaOfEffect at 0.
    /// </summary>
    public struct ProjectileData
    {
        public Vector3 startPosition;
        public Quaternion rotation;
        public float speed;
        public float baseDamage;
        public float criticalChance;
        public float criticalMultiplier;
        public float areaOfEffect;
        public float effectDuration;
        public int piercing;
        public bool isHostileToPlayer;
        /// <summary>
        /// Typed as object, so a reader must cast it to the sender type it expects.
        /// </summary>
        public object sender;
        public bool willFadeWhenOutOfRange;

        /// <summary>
        /// The parameters area and duration fill areaOfEffect and effectDuration.
        /// </summary>
        public ProjectileData(Vector3 startPosition, Quaternion rotation, float speed, float baseDamage,
            float criticalChance = 0, float criticalMultiplier = 1, float area = 1, float duration = 0, int piercing = 0,
            bool isHostileToPlayer = false, object sender = null, bool willFadeWhenOutOfRange = false)
        {
            this.startPosition = startPosition;
            this.rotation = rotation;
            this.speed = speed;
            this.baseDamage = baseDamage;
            this.criticalChance = criticalChance;
            this.criticalMultiplier = criticalMultiplier;
            areaOfEffect = area;
            effectDuration = duration;
            this.piercing = piercing;
            this.isHostileToPlayer = isHostileToPlayer;
            this.sender = sender;
            this.willFadeWhenOutOfRange = willFadeWhenOutOfRange;
        }
    }
}
