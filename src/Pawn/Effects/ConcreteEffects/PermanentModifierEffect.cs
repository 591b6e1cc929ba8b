/*
 * Permanent effect carrying stat modifiers keyed by stat. Apply adds each of them to the receiver,
 * and Discard removes every modifier whose source is this effect. The constructor deep-copies each
 * modifier and points its source at the new instance. That lets Discard find exactly its own
 * modifiers and lets duplicates be discarded independently.
 */
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [System.Serializable]
    public class PermanentModifierEffect : CommandPattern.PermanentEffect
    {
        [SerializeField] private ModifierDictionary statModifiers = new ModifierDictionary();

        public PermanentModifierEffect(ModifierDictionary modifierDictionary)
        {
            foreach (var keyValuePair in modifierDictionary)
            {
                statModifiers[keyValuePair.Key] = keyValuePair.Value.CreateDuplicate();
            }

            foreach (var modifier in statModifiers.Values)
            {
                modifier.source = this;
            }
        }

        public ModifierDictionary StatModifiers => statModifiers;

        public override void Apply(IEffectReceiver receiver)
        {
            foreach (var entry in statModifiers)
            {
                receiver.AddModifier(entry.Key, entry.Value);
            }
        }

        public override void Discard(IEffectReceiver receiver)
        {
            // Removal is by source rather than by the keys in statModifiers, so every modifier
            // tagged with this instance is removed.
            receiver.RemoveAllModifierFromSource(this);
        }

        public override CommandPattern.Effect CreateDuplicate() => new PermanentModifierEffect(statModifiers);
    }

}
