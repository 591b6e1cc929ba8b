/*
 * An instant hit of a fixed whole-number amount, with no critical roll and no origin, sent
 * straight to the receiver.
 */
using System;
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [Serializable]
    public class DamageEffect : InstantEffect
    {
        [SerializeField] 
        private int damageAmount;

        public DamageEffect(int damageAmount)
        {
            this.damageAmount = damageAmount;
        }
        
        /// <summary>
        /// Unlike CriticalDamageEffect, this method has no null check on the receiver.
        /// </summary>
        public override void Execute(IEffectReceiver receiver)
        {
            receiver.ReceiveDamage(new DamageData
            {
                amount = damageAmount
            });
        }

        public override Effect CreateDuplicate()
        {
            return new DamageEffect(damageAmount);
        }
    }
}
