/*
 * Ability that moves through a list of permanent modifier effects, one per level. It exposes a
 * localized description, a maximum level and module augmentation data through the base Ability
 * properties.
 */
using System;
using System.Collections.Generic;
using Pawn.Effects.ConcreteEffects;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using Object = System.Object;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create MultipleModuleAbility", fileName = "MultipleModuleAbility")]
    public class MultipleModuleAbility : Ability
    {
        /// <summary>
        /// Indexed by level minus one, so the list needs at least MaxLevel entries.
        /// </summary>
        [SerializeField] private List<PermanentModifierEffect> permanentModifierEffects = new List<PermanentModifierEffect>();
        [SerializeField] public LocalizedString description;
        [SerializeField] private int maxLevel = 5;
        [Header("Augmentations")]
        [SerializeField][FormerlySerializedAs("moduleUpgrades")] protected ModuleAbility.ModuleAugmentationData[] moduleAugmentations = new ModuleAbility.ModuleAugmentationData[2];
        
        public override int MaxLevel => maxLevel;
        public override LocalizedString Description => description;
        public override AugmentationData[] Augmentations => moduleAugmentations;

        public override void LevelUp(EffectInvoker effectInvoker)
        {
            base.LevelUp(effectInvoker);
            // Reads level - 1 after the base call. A level of 1 here adds entry 0, while a level
            // of 0 would index -1 and throw.
            effectInvoker.AddEffect(permanentModifierEffects[level - 1]);
        }
    }
}
