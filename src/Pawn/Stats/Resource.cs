/*
 * A depletable value, such as health, capped by one of the pawn's stats. Writes through Value are
 * clamped to between zero and that stat's current value, and both the new value and the change are
 * reported to the pawn. The resource also listens to the pawn's stat events so it re-clamps when
 * its cap changes. Without a pawn, values pass through unclamped and nothing is reported.
 */
using System;
using UnityEngine;

namespace Pawn.Stats
{
    [Serializable]
    public class Resource
    {
        [SerializeField] private ResourceName resourceName;
        [SerializeField, HideInInspector] private Pawn pawn;
        [SerializeField] private StatName maxStat;
        [SerializeField] private float currentValue;
        [SerializeField] private float startValue;

        public Resource(ResourceName resourceName, float startValue, StatName maxStat, Pawn pawn = null)
        {
            this.resourceName = resourceName;
            this.startValue = startValue;
            currentValue = startValue;
            this.maxStat = maxStat;
            this.pawn = pawn;

            if (pawn != null) pawn.OnStatValueChanged += ReactToMaxChange;
        }
        
        public float Value
        {
            get => currentValue;
            set => SetValue(value);
        }

        private void SetValue(float value)
        {
            var previousValue = currentValue;
            currentValue = pawn != null ? Mathf.Clamp(value, 0, pawn.StatContainer.GetStatValue(maxStat)) : value;
            pawn?.InvokeOnResourceValueChanged(resourceName, currentValue);
            pawn?.InvokeOnResourceValueChangedByAmount(resourceName, currentValue - previousValue);
        }

        /// <summary>
        /// Flat adds the amount. Both percent kinds multiply by the amount itself, not by 1 +
        /// amount, so 50 with 1.2 gives 60 and with 0.2 gives 10, before clamping.
        /// </summary>
        public void AffectValue(float amount, ModifierType modifierType)
        {
            switch (modifierType)
            {
                case ModifierType.Flat:
                    Value += amount;
                    return;
                case ModifierType.PercentAdd:
                case ModifierType.PercentMult:
                    Value *= amount;
                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(modifierType), modifierType, null);
            }
        }

        public void ResetToStartValue()
        {
            Value = startValue;
        }

        ~Resource()
        {
            if (pawn != null)
            {
                pawn.OnStatValueChanged -= ReactToMaxChange;
            }
        }

        /// <summary>
        /// Re-applies the current value so that a lowered cap pulls it down (80 with a new max of
        /// 60 becomes 60); a raised cap leaves the value unchanged.
        /// </summary>
        private void ReactToMaxChange(StatName statName, float value)
        {
            if (statName != maxStat)
                return;

            SetValue(currentValue);
        }
    }
}
