/*
 * An instant pickup that ignores its receiver, adds the amount to the global currency and reports
 * it to tracking as an Estate resource.
 */
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class CurrencyEffect : InstantEffect
    {
        /// <summary>
        /// Min(1) only limits the value set in the inspector; the constructor accepts any int.
        /// </summary>
        [SerializeField, Min(1)]
        private int amount;

        public CurrencyEffect(int amount)
        {
            this.amount = amount;
        }

        public override Effect CreateDuplicate()
        {
            return new CurrencyEffect(amount);
        }

        public override void Execute(IEffectReceiver receiver)
        {
            GameState.CurrencyHelper.AddCurrency(amount);
            Tracking.TrackingMessageBus.InvokeResourceCollected(Tracking.ResourcePickupType.Estate, amount);
        }
    }
}
