/*
 * Capped ability that adds its permanent modifier effect to the invoker on each level-up and
 * offers inspector-configured augmentations, two slots by default. Augment records the choice
 * through the base class. It then adds that augmentation's own modifier effect if one is set, and
 * initializes its ModuleAugmentation asset if one is assigned.
 */
using Pawn.Effects.ConcreteEffects;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace Pawn.Effects.Abilities
{
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create ModuleAbility", fileName = "ModuleAbility")]
    [System.Serializable]
    public class ModuleAbility : Ability
    {
        /// <summary>
        /// CanAugment needs level to equal this exactly, so with the default of 5 augmentation
        /// becomes possible after the fifth level-up.
        /// </summary>
        [SerializeField] private int maxLevel = 5;

        [SerializeField] public LocalizedString description;
        
        [SerializeField] private PermanentModifierEffect permanentModifierEffect;
        [Header("Augmentations")]
        [FormerlySerializedAs("moduleUpgrades")]
        [SerializeField] protected ModuleAugmentationData[] moduleAugmentations = new ModuleAugmentationData[2];
        
        public override Ability.AugmentationData[] Augmentations => moduleAugmentations;

        public override int MaxLevel => maxLevel;

        public override LocalizedString Description => description;

        [System.Serializable]
        public class ModuleAugmentationData : AugmentationData
        {
            [SerializeField] public LocalizedString description;
            [SerializeField] public PermanentModifierEffect permanentModifierEffect;
            [SerializeField] public ModuleAugmentation augmentation;
            public override LocalizedString Description => description;
        }

        public override void LevelUp(EffectInvoker effectInvoker)
        {
            base.LevelUp(effectInvoker);
            // The same permanentModifierEffect instance is handed over on every level, not a
            // duplicate.
            effectInvoker.AddEffect(permanentModifierEffect);
        }

        /// <summary>
        /// augmentationIndex must be a valid index into moduleAugmentations.
        /// </summary>
        public override void Augment(EffectInvoker effectInvoker, int augmentationIndex)
        {
            base.Augment(effectInvoker, augmentationIndex);
            
            var upgradeModifierEffect = moduleAugmentations[augmentationIndex].permanentModifierEffect;

            if (upgradeModifierEffect != null)
            {
                effectInvoker.AddEffect(upgradeModifierEffect);
            }

            // Uses UnityEngine.Object's bool conversion, so an unassigned or destroyed
            // augmentation asset is skipped.
            if (moduleAugmentations[augmentationIndex].augmentation)
            {
                moduleAugmentations[augmentationIndex].augmentation.Initialize(this);
            }
        }
    }
}
