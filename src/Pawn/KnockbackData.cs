/*
 * Serializable knockback settings; direction is filled in at runtime.
 */
using UnityEngine;

namespace Pawn
{
    [System.Serializable]
    public class KnockbackData
    {
        [System.NonSerialized]
        public Vector3 direction;
        [SerializeField, Range(0, 10)]
        public float duration = 0.2f;
        [SerializeField, Range(0, 50)]
        public float velocity = 1f;

        public float GetVelocityWithAppliedEffectResistance(float effectResistance)
        {
            // Resistance 0.25 with velocity 10 gives 7.5; resistance 1 gives 0.
            return velocity * (1 - effectResistance);
        }
    }
}
