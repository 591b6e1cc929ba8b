/*
 * An instant hit that rolls once for a critical, then passes the scaled damage, the crit flag and
 * an optional origin point to the receiver.
 */
using System;
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [Serializable]
    public class CriticalDamageEffect : InstantEffect
    {
        [SerializeField]
        private float damageAmount;
        [SerializeField]
        public float criticalChance;
        [SerializeField]
        public float criticalMultiplier = 1f;

        /// <summary>
        /// Origin data is runtime-only; the laser and the bullets pass their own position here with
        /// useOrigin set to true.
        /// </summary>
        [NonSerialized]
        public bool useOrigin;
        [NonSerialized]
        public Vector3 origin;

        public CriticalDamageEffect(float damageAmount, float criticalChance = 0, float criticalMultiplier = 1, bool useOrigin = false, Vector3 origin = default)
        {
            this.damageAmount = damageAmount;
            this.criticalChance = criticalChance;
            this.criticalMultiplier = criticalMultiplier;
            
            this.useOrigin = useOrigin;
            this.origin = origin;
        }

        public override void Execute(IEffectReceiver receiver)
        {
            if (receiver == null)
                return;

            // Random.value lies in [0, 1], so a chance of 0 never crits. Example: with damage 10,
            // multiplier 2.5 and chance 0.2, a roll of 0.1 gives 25 marked critical, while a roll
            // of 0.3 gives 10.
            var isCrit = UnityEngine.Random.value < criticalChance;
            receiver.ReceiveDamage(new DamageData()
            {
                amount = damageAmount * (isCrit ? criticalMultiplier : 1),
                isCritical = isCrit,
                useOrigin = useOrigin,
                origin = origin,
            });
        }

        public override Effect CreateDuplicate()
        {
            return new CriticalDamageEffect(damageAmount, criticalChance, criticalMultiplier, useOrigin, origin);
        }
    }
}
