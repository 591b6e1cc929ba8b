/*
 * Over-time effect in which each firing stays active for activeTime and is then removed.
 * ApplyEffect marks it active and resets the active ticker, PassTime removes it when that ticker
 * completes, and Terminate removes it if it is still active. It fires once immediately on
 * Initialize, before the first repeat period has passed. Subclasses add their real apply and
 * remove actions and call these base versions.
 */
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Effects.CommandPattern
{
    [System.Serializable]
    public abstract class RepeatedDurationalEffect : OverTimeEffect
    {
        /// <summary>
        /// For example, with repeatRate 5 and activeTime 2, the effect is on from 0 to 2 seconds,
        /// off until 5, then on again.
        /// </summary>
        [SerializeField] protected float activeTime = 1f;

        private Ticker activeTicker;

        private bool isActive;
        
        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);

            // Must be created before ApplyEffect runs, because ApplyEffect resets it.
            activeTicker = new Ticker(activeTime);
            ApplyEffect(receiver);
        }

        protected override bool PassTime(IEffectReceiver receiver, float delta)
        {
            // isActive is checked first, so the active ticker only advances while the effect is
            // on.
            if (isActive && activeTicker.Tick(delta))
            {
                RemoveEffect(receiver);
            }

            return base.PassTime(receiver, delta);
        }

        public override void Terminate(IEffectReceiver receiver)
        {
            if (isActive)
                RemoveEffect(receiver);

            base.Terminate(receiver);
        }

        protected override void ApplyEffect(IEffectReceiver receiver)
        {
            isActive = true;
            activeTicker.Reset();
        }

        protected virtual void RemoveEffect(IEffectReceiver receiver)
        {
            isActive = false;
        }
    }
}
