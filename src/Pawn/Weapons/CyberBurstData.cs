/*
 * Value carrying speed, damage, crit and area figures; sender is typed object, so any reference
 * fits.
 */
using UnityEngine;

namespace Pawn.Weapons
{
    public struct CyberBurstData
    {
        public float speed;
        public float baseDamage;
        public float criticalChance;
        public float criticalMultiplier;
        public float areaOfEffect;
        public float effectDuration;
        public object sender;
    }
}
