/*
 * Adds currency to the saved PlayerPreferences total after scaling by the player's currency
 * multiplier stat and, when the greed flag is on, by the greed reward multiplier.
 */
using Core.Loading;
using Pawn.Effects.Senders;
using Pawn.Player;
using Pawn.Stats;
using UnityEngine;

namespace GameState
{
    public static class CurrencyHelper
    {
        private static float CurrencyMultiplier => Player.player.StatContainer.GetStatValue(StatName.CurrencyMultiplier);
        private static AdvancedModuleEffects AdvancedModuleEffects => Player.player.AdvancedModuleEffects;

        public static void AddCurrency(int amount)
        {
            float greedMultiplier = AdvancedModuleEffects.currencyMultiplierGreed ? AdvancedModuleEffects.greedRewardMultiplier : 1f;
            // Rounding happens once, after both multipliers. For example, 10 × 1.25 with greed off
            // gives 12.5, and RoundToInt rounds that to the even value, 12.
            PlayerPreferences.currency += Mathf.RoundToInt(amount * CurrencyMultiplier * greedMultiplier);
        }
    }
}
