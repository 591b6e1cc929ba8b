/*
 * Component holding a serialized list of effects and delivering them to invokers that its
 * subclasses locate. Every invoker gets its own duplicate of each effect, so state such as tickers
 * is never shared between receivers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pawn.Effects.CommandPattern
{
    public abstract class EffectSender : MonoBehaviour
    {
        [SerializeReference] private List<Effect> effects = new List<Effect>();

        public abstract IEnumerable<EffectInvoker> FindInvokers();

        public void SendEffects(IEnumerable<EffectInvoker> invokers)
        {
            // The invokers are copied into a list first, so the source sequence is enumerated
            // once, before any effect is added.
            foreach (var invoker in new List<EffectInvoker>(invokers))
            {
                foreach (var effect in effects)
                {
                    invoker.AddEffect(effect.CreateDuplicate());
                }
            }
        }

        public void FindAndSend()
        {
            SendEffects(FindInvokers());
        }
    }
}
