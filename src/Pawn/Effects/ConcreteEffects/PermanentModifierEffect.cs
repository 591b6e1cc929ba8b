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

            foreach (var informationData in statModifiers.Values)
            {
                informationData.source = this;
            }
        }

        public ModifierDictionary StatModifiers => statModifiers;

        public override void Apply(IEffectReceiver receiver)
        {
            foreach (var x in statModifiers)
            {
                receiver.AddModifier(x.Key, x.Value);
            }
        }

        public override void Discard(IEffectReceiver receiver)
        {
            receiver.RemoveAllModifierFromSource(this);
        }

        public override CommandPattern.Effect CreateDuplicate() => new PermanentModifierEffect(statModifiers);
    }

}
