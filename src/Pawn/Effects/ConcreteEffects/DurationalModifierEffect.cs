/*
 * A timed stat buff or debuff that adds a set of modifiers to the receiver when initialized and
 * removes every modifier sourced from itself when terminated.
 */
using System;
using Pawn.Effects.CommandPattern;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [Serializable]
    public class DurationalModifierEffect : DurationalEffect
    {
        public object Sender;

        [SerializeField]
        private ModifierDictionary statModifiers = new ModifierDictionary();
        
        public DurationalModifierEffect(ModifierDictionary modifierDictionary, float duration, object sender = null)
        {
            // Each modifier is duplicated, so the source changes below never touch the caller's
            // dictionary, such as a bullet's shared statModifiers.
            foreach (var modifier in modifierDictionary)
                statModifiers[modifier.Key] = modifier.Value.CreateDuplicate();

            foreach (var modifier in statModifiers.Values)
                modifier.source = sender == null ? this : sender;
                    
            this.duration = duration;
            Sender = sender;
        }

        protected override void Initialize(IEffectReceiver receiver)
        {
            base.Initialize(receiver);

            // Sources are reset to this instance before the modifiers are added, so the removal in
            // Terminate finds exactly these modifiers even when a sender was given.
            foreach (var modifier in statModifiers.Values)
                modifier.source = this;
            
            foreach (var entry in statModifiers)
                receiver.AddModifier(entry.Key, entry.Value);
        }
        
        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);
            receiver.RemoveAllModifierFromSource(this);
        }

        public override Effect CreateDuplicate()
        {
            return new DurationalModifierEffect(statModifiers, duration, Sender);
        }
    }
}
