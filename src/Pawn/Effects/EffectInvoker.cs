/*
 * Holds the effects acting on this game object and routes each one by its kind: instant effects
 * run once on arrival, durational effects are kept and ticked every frame until they finish, and
 * permanent effects are applied once and kept until removed. Every effect acts on the
 * IEffectReceiver found on the same object in Awake, so effects added before Awake get a null
 * receiver. RefreshOrAddDurationalModifierEffect keeps a modifier of the same type from the same
 * sender from stacking.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Effects.CommandPattern;
using Pawn.Effects.ConcreteEffects;
using UnityEngine;

namespace Pawn.Effects
{
    public class EffectInvoker : MonoBehaviour
    {
        private readonly List<DurationalEffect> durationalEffects = new List<DurationalEffect>();
        private readonly List<PermanentEffect> permanentEffects = new List<PermanentEffect>();
        private IEffectReceiver receiver;

        private void Awake()
        {
            receiver = GetComponent<IEffectReceiver>();
        }

        private void Update()
        {
            TickDurationalEffects();
        }

        /// <summary>
        /// An effect whose Tick returns true is dropped without Terminate being called, unlike
        /// RemoveEffect.
        /// </summary>
        private void TickDurationalEffects()
        {
            float deltatime = Time.deltaTime;
            // Finished effects are collected here and removed after the loop, because removing
            // from durationalEffects while enumerating it would throw.
            List<DurationalEffect> durationalEffectCleanupList = new List<DurationalEffect>();
            foreach (DurationalEffect durationalEffect in durationalEffects)
            {
                if (durationalEffect.Tick(receiver, deltatime))
                {
                    durationalEffectCleanupList.Add(durationalEffect);
                }
            }

            foreach (DurationalEffect durationalEffect in durationalEffectCleanupList)
            {
                durationalEffects.Remove(durationalEffect);
            }
        }

        /// <summary>
        /// An effect that is none of the three kinds is ignored. An instant effect is never stored,
        /// so it can't be removed later.
        /// </summary>
        public void AddEffect(Effect effect)
        {
            if (effect is InstantEffect instantEffect)
            {
                instantEffect.Execute(receiver);
                return;
            }

            if (effect is DurationalEffect durationalEffect)
            {
                durationalEffects.Add(durationalEffect);
                return;
            }

            if (effect is PermanentEffect permanentEffect)
            {
                permanentEffects.Add(permanentEffect);
                permanentEffect.Apply(receiver);
            }
        }

        /// <summary>
        /// The Contains checks make removing an effect that isn't held a no-op, so Terminate or
        /// Discard can't run twice for one removal.
        /// </summary>
        public void RemoveEffect(Effect effect)
        {
            if (effect is DurationalEffect durationalEffect && durationalEffects.Contains(durationalEffect))
            {
                durationalEffects.Remove(durationalEffect);
                durationalEffect.Terminate(receiver);
            }
            else if (effect is PermanentEffect permanentEffect && permanentEffects.Contains(permanentEffect))
            {
                permanentEffects.Remove(permanentEffect);
                permanentEffect.Discard(receiver);
            }
        }

        public void RefreshOrAddDurationalModifierEffect(DurationalModifierEffect effect)
        {
            // The cast inside the lambda only runs after the exact runtime type matches, so every
            // effect it sees is a DurationalModifierEffect. On a match the first one is refreshed
            // and the incoming effect is dropped.
            DurationalModifierEffect existingEffect = (DurationalModifierEffect)durationalEffects
                .Where(x => x.GetType() == effect.GetType() && ((DurationalModifierEffect)x).Sender == effect.Sender)
                .FirstOrDefault();
            
            if (existingEffect != null)
            {
                existingEffect.Refresh();
            }
            else
            {
                AddEffect(effect);
            }
        }
    }
}
