/*
 * Copying this value copies the Transform reference too, so every copy points at one source
 * object.
 */
using UnityEngine;

namespace Pawn.Weapons
{
    public struct LightningGauntletData
    {
        public Transform sourceTransform;
        public float activeDuration;
        public float baseDamage;
        public float criticalChance;
        public float criticalMultiplier;
        public float effectDuration;
    }
}
