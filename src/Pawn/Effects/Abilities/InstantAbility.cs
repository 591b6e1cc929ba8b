/*
 * Ability without a level cap whose every level-up queues its list of instant effects on the given
 * invoker. It reports that it can never be augmented.
 */
using System.Collections.Generic;
using Pawn.Effects.CommandPattern;
using UnityEngine;
using UnityEngine.Localization;

namespace Pawn.Effects.Abilities
{
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create InstantAbility", fileName = "InstantAbility")]
    [System.Serializable]
    public class InstantAbility : Ability
    {
        [SerializeField] public LocalizedString description;

        [SerializeReference] 
        public List<InstantEffect> instantEffects = new List<InstantEffect>();

        /// <summary>
        /// Lootbox weighting treats int.MaxValue as "unlimited" and adds amount entries for this
        /// ability.
        /// </summary>
        public override int MaxLevel => int.MaxValue;

        public override LocalizedString Description => description;

        public override bool CanAugment => false;

        public override void LevelUp(EffectInvoker effectInvoker)
        {
            base.LevelUp(effectInvoker);
            foreach (var instantEffect in instantEffects)
            {
                // The same effect instances are queued on every level-up rather than duplicates,
                // unlike EffectSender, which calls CreateDuplicate.
                effectInvoker.AddEffect(instantEffect);
            }
        }
    }
}
