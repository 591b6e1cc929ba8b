using System;
using Pawn.Effects.CommandPattern;
using Pawn.Stats;
using Tracking;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [Serializable]
    public class HealEffect : InstantEffect
    {
        [SerializeField]
        private float amount;
        [SerializeField]
        private ModifierType modifierType;

        public HealEffect(float amount, ModifierType modifierType)
        {
            this.amount = amount;
            this.modifierType = modifierType;
        }

        /// <summary>
        /// Tracking reports the configured amount, not what the receiver actually gained after the
        /// modifier type is applied.
        /// </summary>
        public override void Execute(IEffectReceiver receiver)
        {
            receiver.Heal(amount, modifierType, true);
            TrackingMessageBus.InvokeResourceCollected(ResourcePickupType.Health, amount);
        }

        public override Effect CreateDuplicate()
        {
            return new HealEffect(amount, modifierType);
        }
    }
}
