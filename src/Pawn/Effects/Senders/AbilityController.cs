/*
 * Keeps a player's abilities in weapon, module and fallback lists chosen by AbilityType, and
 * decides which abilities may be drafted or looted. AddAbilityLevel and AugmentAbility pass the
 * EffectInvoker on the same object to the ability. They then raise the static AbilityChanged event
 * with a snapshot of the module and weapon lists. Slot limits are four plus the player's
 * AbilitySlots stat, counted separately for modules and for weapons, and fallback abilities have
 * no limit. While enabled it answers DraftMessageBus hover events with the slot the hovered
 * ability would use.
 */
using Pawn.Effects.Abilities;
using Pawn.Stats;
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using UnityEngine;
using static Pawn.Player.Player;

namespace Pawn.Effects.Senders
{
    [RequireComponent(typeof(EffectInvoker))]
    [RequireComponent(typeof(Player.Player))]
    public class AbilityController : MonoBehaviour
    {
        /// <summary>
        /// ProvideData fills this with the controller's own list references, not copies, so later
        /// changes to the controller show through it.
        /// </summary>
        public class AbilityControllerData
        {
            public List<Ability> modules;
            public List<Ability> weapons;

            public bool ContainsAbility(Ability ability)
            {
                return modules.Contains(ability) || weapons.Contains(ability);
            }

            /// <summary>
            /// Modules are searched before weapons and the first name match wins. When nothing
            /// matches, ability is null and the result is false.
            /// </summary>
            public bool CheckForAbilityName(string abilityName, out Ability ability)
            {
                ability = modules.Where(x => x.name == abilityName)
                    .Concat(weapons.Where(x => x.name == abilityName)).FirstOrDefault();
                return ability != null;
            }
        }

        public static event Action<AbilityControllerData> AbilityChanged;

        [SerializeField][HideInInspector]
        private Player.Player player;
        [SerializeField][HideInInspector]
        private EffectInvoker effectInvoker;
        /// <summary>
        /// The stat value is truncated to an int. For example, a stat of 2.7 gives 4 + 2 = 6 module
        /// slots and also 6 weapon slots.
        /// </summary>
        public int MaxAbilitySlots => 4 + (int)player.StatContainer.GetStatValue(StatName.AbilitySlots);
        private int BoosterAbilitySlots => MaxAbilitySlots;
        private int WeaponAbilitySlots => MaxAbilitySlots;

        /// <summary>
        /// A capacity of 6 only sizes the list at the start. The lists can still grow past it,
        /// because slot limits are checked only through HasFreeSlot.
        /// </summary>
        public List<Ability> moduleAbilities = new List<Ability>(6);
        public List<Ability> weaponAbilities = new List<Ability>(6);
        public List<Ability> fallbackAbilities = new List<Ability>();

        public AdvancedModuleEffects advancedModuleEffects = new AdvancedModuleEffects();

        /// <summary>
        /// Union drops duplicates, so an ability held in two lists is visited once.
        /// </summary>
        private IEnumerable<Ability> AllAbilities => weaponAbilities.Union(moduleAbilities).Union(fallbackAbilities);

        private bool HasFreeModuleSlots => moduleAbilities.Count < BoosterAbilitySlots;
        private bool HasFreeWeaponSlots => weaponAbilities.Count < WeaponAbilitySlots;
        public bool HasAbilityEquipped(Ability ability) => moduleAbilities.Contains(ability) || weaponAbilities.Contains(ability);

        /// <summary>
        /// Runs in the editor to fill the hidden serialized references. The RequireComponent
        /// attributes make sure both components exist.
        /// </summary>
        private void OnValidate()
        {
            player = GetComponent<Player.Player>();
            effectInvoker = GetComponent<EffectInvoker>();
        }

        private void OnEnable()
        {
            DraftMessageBus.OnHoverAbility += OnHoverAbility;
        }

        private void OnDisable()
        {
            DraftMessageBus.OnHoverAbility -= OnHoverAbility;
        }

        /// <summary>
        /// Levels are stored on the Ability objects themselves, so they are zeroed here when the
        /// controller goes away.
        /// </summary>
        private void OnDestroy()
        {
            foreach (Ability ability in AllAbilities)
                ability.level = 0;
        }

        /// <summary>
        /// An ability not yet held goes into the list for its type before its first LevelUp, and an
        /// unknown type throws. No slot limit is checked here. The analytics entry records the
        /// level after LevelUp.
        /// </summary>
        public void AddAbilityLevel(Ability ability)
        {
            if (!AllAbilities.Contains(ability))
            {
                GetAbilityList(ability.abilityType).Add(ability);
            }
            ability.LevelUp(effectInvoker);
            
            AnalyticsLogs.Log("gainedAbility", ("abilityName", ability.inGameName.GetLocalizedString()), ("abilityLevel", ability.level.ToString()));

            AbilityChanged?.Invoke(ProvideData());
        }

        public void AugmentAbility(Ability ability, int augIndex)
        {
            ability.Augment(effectInvoker, augIndex);
            AbilityChanged?.Invoke(ProvideData());
        }

        /// <summary>
        /// Finds the list in which a certain type of ability is stored
        /// </summary>
        /// <param name="abilityType">Type of the ability</param>
        /// <returns>The list of abilities, the ability is stored in</returns>
        /// <exception cref="ArgumentOutOfRangeException"> When invalid abilityType is given </exception>
        private List<Ability> GetAbilityList(AbilityType abilityType)
        {
            return abilityType switch
            {
                AbilityType.Weapon => weaponAbilities,
                AbilityType.Module => moduleAbilities,
                AbilityType.Fallback => fallbackAbilities,
                _ => throw new ArgumentOutOfRangeException(nameof(abilityType), abilityType, null)
            };
        }

        public bool IsAbilityDraftable(Ability ability)
        {
            // && binds tighter than ||. A held ability that isn't at max level is draftable. A
            // level-0 ability also needs a free slot and must be unlocked. Any ability that can
            // augment is draftable, even at max level.
            return (!ability.IsMaxLevel && ((ability.level > 0) || HasFreeSlot(ability.abilityType) && ability.IsUnlocked)) || ability.CanAugment;
        }

        public bool IsAbilityLootable(Ability ability)
        {
            return !ability.IsMaxLevel && ability.level > 0;
        }

        private bool HasFreeSlot(AbilityType abilityType) => abilityType switch
        {
            AbilityType.Module => HasFreeModuleSlots,
            AbilityType.Weapon => HasFreeWeaponSlots,
            AbilityType.Fallback => true,
            _ => throw new ArgumentOutOfRangeException(nameof(abilityType), abilityType, null)
        };

        public AbilityControllerData ProvideData()
        {
            return new AbilityControllerData { modules = moduleAbilities, weapons = weaponAbilities };
        }

        private void OnHoverAbility(Ability ability)
        {
            DraftMessageBus.InvokeShowDraftHoverPreview(ability.abilityType, GetSlotIdForAbility(ability));
        }

        /// <summary>
        /// Returns the index of a held ability, or the list count for a new one, which is the next
        /// free slot. For example, with three weapons held a new weapon gives 3. Fallback abilities
        /// give -1.
        /// </summary>
        private int GetSlotIdForAbility(Ability ability)
        {
            // An AbilityType matched by no case keeps this empty list, so the result is 0.
            List<Ability> abilityList = new List<Ability>();
            switch (ability.abilityType)
            {
                case AbilityType.Module:
                    abilityList = moduleAbilities;
                    break;
                case AbilityType.Weapon:
                    abilityList = weaponAbilities;
                    break;
                case AbilityType.Fallback:
                    return -1;
            }

            if (abilityList.Contains(ability))
            {
                return abilityList.IndexOf(ability);
            }
            else
            {
                return abilityList.Count;
            }


        }
    }
}
