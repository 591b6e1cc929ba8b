/*
 * Durational effect that calls ApplyEffect each time its repeat ticker's Tick returns true, with
 * the same delta driving both tickers. With useLimitedDuration false it never reports being done,
 * so it runs until something else terminates it.
 */
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Effects.CommandPattern
{
    [System.Serializable]
    public abstract class OverTimeEffect : DurationalEffect
    {
        [SerializeField] protected float repeatRate = 1f;
        [SerializeField] protected bool useLimitedDuration = true;

        private RepeatTicker repeatTicker;
        
        /// <summary>
        /// Refers to the repeat period, not the total duration; subclasses report it as cooldown
        /// progress.
        /// </summary>
        protected override float TickerPercentage => repeatTicker.Remaining / repeatRate;

        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);
            repeatTicker = new RepeatTicker(repeatRate);
        }

        protected override bool PassTime(IEffectReceiver receiver, float delta)
        {
            if (repeatTicker.Tick(delta))
            {
                ApplyEffect(receiver);
            }

            // The short-circuit skips base.PassTime when the duration is unlimited, so the
            // duration ticker is not even advanced.
            return useLimitedDuration && base.PassTime(receiver, delta);
        }
        
        protected abstract void ApplyEffect(IEffectReceiver receiver);
    }
}
