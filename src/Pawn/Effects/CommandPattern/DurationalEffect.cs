/*
 * Base for effects with a fixed lifetime. Tick is fed elapsed time, creates the countdown on its
 * first call, advances it, and calls Terminate and returns true once time runs out. Terminate
 * clears the initialized flag, so a later Tick starts a fresh countdown and reruns Initialize.
 * Refresh restarts the countdown without rerunning Initialize.
 */
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Effects.CommandPattern
{
    [System.Serializable]
    public abstract class DurationalEffect : Effect
    {
        [SerializeField] protected float duration = 1f;
        
        private bool isInitialized;
        private Ticker ticker;

        /// <summary>
        /// Fraction of the duration still left; for example, duration 4 with 1 second remaining
        /// gives 0.25. It is only valid after Initialize has created the ticker.
        /// </summary>
        protected virtual float TickerPercentage => ticker.Remaining / duration;

        public bool Tick(IEffectReceiver receiver, float delta)
        {
            // Subclasses hook their start action into Initialize, so it runs on the first Tick and
            // not when the effect is created or queued.
            if (!isInitialized) Initialize(receiver);

            var isDone = PassTime(receiver, delta);
            if (isDone)
            {
                Terminate(receiver);
            }

            return isDone;
        }

        protected virtual void Initialize(IEffectReceiver receiver)
        {
            ticker = new Ticker(duration);
            isInitialized = true;
        }

        protected virtual bool PassTime(IEffectReceiver receiver, float delta)
        {
            return ticker.Tick(delta);
        }

        public virtual void Terminate(IEffectReceiver receiver)
        {
            isInitialized = false;
        }

        public virtual void Refresh()
        {
            ticker = new Ticker(duration);
        }
    }
}
