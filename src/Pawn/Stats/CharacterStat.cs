/*
 * Holds one named stat as a base value plus a list of modifiers, and caches the combined result in
 * currentValue. Each add or remove call rebuilds the cached value right away. When a pawn was
 * given, that pawn is then told the new value and the change from the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pawn.Stats
{
    [Serializable]
    public class CharacterStat
    {
        [SerializeField] private StatName statName;
        [SerializeField, HideInInspector] private Pawn pawn;
        [SerializeField] private float baseValue;
        [SerializeField] private float currentValue;
        [SerializeField] private List<Modifier> modifiers = new List<Modifier>();

        public CharacterStat(StatName statName, float baseValue, Pawn pawn = null)
        {
            this.statName = statName;
            this.baseValue = baseValue;
            this.currentValue = baseValue;
            this.pawn = pawn;
        }
        public float Value
        {
            get => currentValue;
            private set
            {
                baseValue = value;
                RecalculateValue();
            }
        }
        private void RecalculateValue()
        {
            // Order matters: flat bonuses are added first, then all PercentAdd values are summed
            // into one factor, then each PercentMult is applied on its own. Example: base 10, flat
            // +5, PercentAdd 0.2 and 0.3, PercentMult 0.5 gives 15 × 1.5 × 1.5 = 33.75.
            float CalculateFinalValue()
            {
                var finalValue = baseValue;
            
                finalValue += modifiers.Where(mod => mod.type == ModifierType.Flat).Sum(mod => mod.value);
                finalValue *= 1 + modifiers.Where(mod => mod.type == ModifierType.PercentAdd).Sum(mod => mod.value);
                
                foreach (var mod in modifiers.Where(mod => mod.type == ModifierType.PercentMult))
                {
                    finalValue *= 1 + mod.value;
                }

                return finalValue;
            }

            // Kept so listeners receive the difference; both events fire even when the difference
            // is zero, for example after a remove that matched nothing.
            var oldValue = currentValue;
            currentValue = CalculateFinalValue();

            if (pawn != null)
            {
                pawn.InvokeOnStatValueChanged(statName, currentValue);
                pawn.InvokeOnStatValueChangedByAmount(statName, currentValue - oldValue);
            }
        }
        public void AddModifier(Modifier mod)
        {
            modifiers.Add(mod);
            RecalculateValue();
        }
        public bool RemoveModifier(Modifier mod)
        {
            var retVal = modifiers.Remove(mod);
            RecalculateValue();
            return retVal;
        }
        public bool RemoveAllModifiersFromSource(object source)
        {
            // Sources match by reference, since source is typed object.
            var amount = modifiers.RemoveAll(mod => mod.source == source);
            var retVal = 0 < amount;
            RecalculateValue();
            return retVal;
        }
        public void RemoveAllModifiers()
        {
            modifiers.Clear();
            RecalculateValue();
        }
    }
}
