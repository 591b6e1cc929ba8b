/*
 * Base for ability assets, each tracking a level, an unlock flag and an augmentation choice.
 * Subclasses supply MaxLevel, Description and Augmentations, and override LevelUp and Augment to
 * push effects into an EffectInvoker after the base bookkeeping runs. An ability can be augmented
 * only after UnlockAugmentations has been called and while it sits exactly at MaxLevel. Reading
 * IsAugmented below max level clears the flag, so CurrentSprite then falls back to the base
 * sprite.
 */
using Pawn.Player;
using TeppichsTools.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace Pawn.Effects.Abilities
{
    [System.Serializable]
    public abstract class Ability : ScriptableObject
    {
        [SerializeField] public LocalizedString inGameName;
        [SerializeField] public Sprite sprite;
        [SerializeField] public AbilityType abilityType;
        [SerializeField] public PickedColor pickedBackgroundColor;
        [SerializeField] public LocalizedString augmentationDescription;

        /// <summary>
        /// Not saved with the asset; each LevelUp adds one, and IsMaxLevel compares it to MaxLevel
        /// by equality.
        /// </summary>
        [System.NonSerialized]
        public int level = 0;
        
        /// <summary>
        /// Defaults to true; AbilityHolder.LoadUnlockStatus overwrites it only for the abilities it
        /// lists.
        /// </summary>
        private bool isUnlocked = true;
        private bool augmentationsUnlocked;
        
        /// <summary>
        /// Stays -1 until Augment stores a choice, so PickedAugmentation is valid only after an
        /// augmentation has been picked.
        /// </summary>
        private int augmentationIndex = -1;
        private bool isAugmented;

        public abstract int MaxLevel { get; }

        public abstract LocalizedString Description { get; }

        public virtual bool IsMaxLevel => level == MaxLevel;

        public bool IsUnlocked
        {
            get => isUnlocked;
            set => isUnlocked = value;
        }

        public bool IsAugmented
        {
            get
            {
                // The getter has a side effect: whenever level is not equal to MaxLevel, the
                // stored flag is reset to false and stays false.
                if (!IsMaxLevel)
                {
                    isAugmented = false;
                }

                return isAugmented;
            }
            private set => isAugmented = value;
        }

        protected StatContainer PlayerStats => Player.Player.player.StatContainer;

        /// <summary>
        /// For example, with augmentations unlocked, MaxLevel 5 and level 5 this is true; after
        /// Augment it turns false because IsAugmented is then true.
        /// </summary>
        public virtual bool CanAugment => 
            augmentationsUnlocked && !IsAugmented && IsMaxLevel;

        public AugmentationData PickedAugmentation => Augmentations[augmentationIndex];

        /// <summary>
        /// A getter-only auto-property with no initializer, so the base returns null unless a
        /// subclass overrides it.
        /// </summary>
        public virtual AugmentationData[] Augmentations { get; }
        
        public Sprite CurrentSprite
        {
            get
            {
                if (!IsAugmented)
                {
                    return sprite;
                }

                return PickedAugmentation.sprite;
            }
        }

        public void UnlockAugmentations()
        {
            augmentationsUnlocked = true;
        }

        public virtual void LevelUp(EffectInvoker effectInvoker)
        {
            level++;
        }

        /// <summary>
        /// Neither CanAugment nor the range of augIndex is checked here; callers must check both
        /// before calling.
        /// </summary>
        public virtual void Augment(EffectInvoker effectInvoker, int augIndex)
        {
            IsAugmented = true;
            augmentationIndex = augIndex;
        }
        
        [System.Serializable]
        public class AugmentationData
        {
            [SerializeField] public LocalizedString inGameName;
            [SerializeField] public Sprite sprite;

            [HideInInspector]
            public virtual LocalizedString Description { get; }
        }
    }
}
