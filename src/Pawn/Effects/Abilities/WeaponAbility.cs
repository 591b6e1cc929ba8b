/*
 * Ability that owns one weapon instance and its own stat container. The first level-up
 * instantiates the base prefab, and each level adds that level's permanent modifiers to the weapon
 * stats. An augmentation with its own prefab destroys the current weapon, builds the new one and
 * adds modifiers for every level again before its own. Each modifier is added as a CreateDuplicate
 * copy, and only to stats the container already has.
 */
using System;
using System.Collections.Generic;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace Pawn.Effects.Abilities
{
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create WeaponAbility", fileName = "WeaponAbility")]
    public class WeaponAbility : Ability
    {
        [Serializable]
        protected class WeaponLevel
        {
            public LocalizedString description;
            public Effects.ConcreteEffects.PermanentModifierEffect permanentModifierEffect;
        }
        
        [Serializable]
        protected class WeaponAugmentationData: Ability.AugmentationData
        {
            [SerializeField] public WeaponCombat weaponPrefab;
            [SerializeField] public WeaponLevel weaponLevel;
            
            /// <summary>
            /// The description comes from the augmentation's own level entry.
            /// </summary>
            public override LocalizedString Description => weaponLevel.description;
        }

        [SerializeField] [FormerlySerializedAs("dronePrefab")] protected WeaponCombat weaponPrefab;
        [SerializeField] protected StatResourceConfig statResourceConfig;
        [SerializeField] [FormerlySerializedAs("droneLevels")] protected List<WeaponLevel> weaponLevels = new List<WeaponLevel>();
        [Header("Augmentations")]
        [SerializeField][FormerlySerializedAs("weaponUpgrades")] protected WeaponAugmentationData[] weaponAugmentations = new WeaponAugmentationData[2];

        /// <summary>
        /// The prefab most recently passed to Init.
        /// </summary>
        protected WeaponCombat prefabUsed;
        [NonSerialized] protected ResourceDictionary resources = new ResourceDictionary();
        /// <summary>
        /// Not serialized. Init applies statResourceConfig to these containers before the weapon is
        /// created.
        /// </summary>
        [NonSerialized] protected StatContainer weaponStats = new StatContainer();

        protected WeaponCombat weapon;
        
        public override AugmentationData[] Augmentations => weaponAugmentations;

        public override int MaxLevel => weaponLevels.Count;
        /// <summary>
        /// Clamped, so a level at or past the count shows the last entry. An empty list still
        /// throws, because the clamp then yields -1.
        /// </summary>
        public override LocalizedString Description => weaponLevels[Mathf.Clamp(level, 0, weaponLevels.Count - 1)].description;

        /// <summary>
        /// The config is applied before instantiation; the same weaponStats and this ability are
        /// then injected into the new weapon.
        /// </summary>
        protected virtual void Init(EffectInvoker effectInvoker, WeaponCombat newWeapon)
        {
            prefabUsed = newWeapon;
            statResourceConfig.ApplyConfig(weaponStats.stats, resources);
            weapon = Instantiate(prefabUsed, WeaponParent.Transform);
            weapon.InjectDependencies(weaponStats, this);
        }

        public override void LevelUp(EffectInvoker effectInvoker)
        {
            // At level 0 the base prefab is built before any modifier is added.
            if (level == 0)
            {
                Init(effectInvoker, weaponPrefab);
            }

            // level is read before base.LevelUp runs, so this adds weaponLevels[level], and the
            // list needs an entry for each level reached.
            AddPermanentModifier(weaponLevels[level].permanentModifierEffect);
            base.LevelUp(effectInvoker);
        }

        public override void Augment(EffectInvoker effectInvoker, int augIndex)
        {
            WeaponCombat fullUpgradePrefab = weaponAugmentations[augIndex].weaponPrefab;
            // Without a prefab in the augmentation, the current weapon is kept and only the
            // augmentation's modifiers are added.
            if (fullUpgradePrefab != null)
            {
                if(weapon)
                    Destroy(weapon.gameObject);
                Init(effectInvoker, fullUpgradePrefab);
            }
            
            // This loop runs only when a new prefab was used. It adds modifiers for every entry in
            // weaponLevels, regardless of the current level.
            for (int i = 0; fullUpgradePrefab != null && i < MaxLevel; i++)
            {
                AddPermanentModifier(weaponLevels[i].permanentModifierEffect);
            }
            // The augmentation's own modifiers are added last in both cases.
            AddPermanentModifier(weaponAugmentations[augIndex].weaponLevel.permanentModifierEffect);
            
            base.Augment(effectInvoker, augIndex);
        }

        private void AddPermanentModifier(Effects.ConcreteEffects.PermanentModifierEffect permanentModifierEffect)
        {
            if(permanentModifierEffect == null)
                return;
            foreach(KeyValuePair<StatName, Modifier> modifierPair in permanentModifierEffect.StatModifiers)
            {
                CharacterStat weaponStat = weaponStats.GetStatNullable(modifierPair.Key);
                // Stats the container lacks are skipped, and only duplicates of the source
                // modifiers are attached.
                weaponStat?.AddModifier(modifierPair.Value.CreateDuplicate());
            }
        }
    }
}
