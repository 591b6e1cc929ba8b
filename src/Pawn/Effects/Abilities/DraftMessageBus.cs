/*
 * Static event hub for ability hover, slot preview and augmentation-option requests. Publishers
 * call the Invoke methods and every subscriber receives the arguments; with no subscribers the
 * null-conditional call does nothing. Because the events are static, handlers stay attached until
 * they unsubscribe.
 */
using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    public static class DraftMessageBus
    {
        public static event Action<Ability> OnHoverAbility;

        public static void InvokeOnHoverAbility(Ability ability) => OnHoverAbility?.Invoke(ability);
        
        public static event Action<AbilityType, int> ShowDraftHoverPreview;

        public static void InvokeShowDraftHoverPreview(AbilityType type, int slotId) =>
            ShowDraftHoverPreview?.Invoke(type, slotId);
        
        public static event Action<Ability> OnShowAbilityAugmentationOptions;
        
        public static void InvokeOnShowAbilityAugmentationOptions(Ability ability) => OnShowAbilityAugmentationOptions?.Invoke(ability);
    }
}
