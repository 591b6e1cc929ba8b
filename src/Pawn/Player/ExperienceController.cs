/*
 * Turns experience gains sent over the gameplay bus into level-ups. Every gain goes through
 * AddExperience, which checks the running amount against the threshold for the current level,
 * sends level-up messages and then broadcasts progress. HandleLevelUp listens to those same
 * level-up messages and is what changes the stored level.
 */
using Core.Messaging;
using Pawn.Effects.Senders;
using Pawn.Stats;
using Tracking;
using UnityEngine;

namespace Pawn.Player
{
	public class ExperienceController : MonoBehaviour
	{
		[SerializeField] private ExperienceConfig experienceConfig;

		private uint  level = 1;
		private float currentExperience;
		private float totalExperience;
		
		private float XpValueMultiplier => Player.player.StatContainer.GetStatValue(StatName.XpValueMultiplier);
		private float MarginalXpToReachNextLevel => experienceConfig.MarginalExperienceToReachLevel(level);
		private AdvancedModuleEffects AdvancedModuleEffects => Player.player.AdvancedModuleEffects;

		private void OnEnable()
		{
			GameplayMessageBus.GiveXpToPlayer                 += PlayerPickedUpXp;
			GameplayMessageBus.GiveXpCustomAmountToPlayer     += PlayerPickedUpXpCustomAmount;
			GameplayMessageBus.GiveXpPercentualToPlayer       += PlayerGainedXpPercentual;
			GameplayMessageBus.DraftEntryPicked               += AddZeroExperience;
			GameplayMessageBus.LevelUp                        += HandleLevelUp;
		}

		private void OnDisable()
		{
			GameplayMessageBus.GiveXpToPlayer                 -= PlayerPickedUpXp;
			GameplayMessageBus.GiveXpCustomAmountToPlayer     -= PlayerPickedUpXpCustomAmount;
			GameplayMessageBus.GiveXpPercentualToPlayer       -= PlayerGainedXpPercentual;
			GameplayMessageBus.DraftEntryPicked               -= AddZeroExperience;
			GameplayMessageBus.LevelUp                        -= HandleLevelUp;
		}

		/// <summary>
		/// Adding zero re-runs the threshold check and re-broadcasts progress, so a surplus left
		/// from an earlier gain can still produce a level-up once a draft entry is picked.
		/// </summary>
		private void AddZeroExperience()
		{
			AddExperience(0f);
		}

		private void AddExperience(float amount)
		{
			currentExperience += amount;
			totalExperience += amount;
			// At most one threshold is consumed per call, and any surplus stays in
			// currentExperience.
			if (MarginalXpToReachNextLevel <= currentExperience)
			{
				// This is subtracted before the level-up message goes out, so the threshold used
				// is the one for the level being left.
				currentExperience -= MarginalXpToReachNextLevel;
				GameplayMessageBus.InvokeLevelUp((int) level + 1);
				// When the kernel effect is active and the level is a multiple of its interval, a
				// second message carrying -1 grants one extra level.
				if (AdvancedModuleEffects.xpMultiplierKernel && level % AdvancedModuleEffects.kernelLevelBeforeExtraLevelUp == 0)
				{
					GameplayMessageBus.InvokeLevelUp(-1);
				}
			}

			GameplayMessageBus.InvokeOnPlayerGetsExperience(currentExperience, MarginalXpToReachNextLevel);
		}

		/// <summary>
		/// -1 means step up by one from the stored level. Any other value is taken as the new level
		/// outright.
		/// </summary>
		private void HandleLevelUp(int newLevel)
		{
			if (newLevel == -1)
			{
				level++;
			}
			else
			{
				level = (uint) newLevel;
			}
			TrackingMessageBus.InvokeLevelUp((int)level);
		}

		/// <summary>
		/// The percentage is a fraction of the current threshold and is not scaled by the XP
		/// multiplier: 0.5 against a threshold of 20 adds 10.
		/// </summary>
		private void PlayerGainedXpPercentual(float percentage)
		{
			AddExperience(MarginalXpToReachNextLevel * percentage);
		}

		private void PlayerPickedUpXp(XpPickupType pickupType)
		{
			AddExperience(experienceConfig.GetExperienceValue(pickupType) * XpValueMultiplier);
		}

		private void PlayerPickedUpXpCustomAmount(int amount)
		{
			AddExperience(amount * XpValueMultiplier);
		}
	}
}
