/*
 * Base for ultimates. Each enemy death adds one charge. A key press when charged, idle and not on
 * cooldown runs DoThing: First, a wait of WarmupTime, then During every frame until the
 * UltimateDuration stat elapses or Interrupt is called, then Last and a cooldown coroutine.
 * InjectData must be called after instantiation so that charge, cooldown and stats are set. Bus
 * subscriptions are made in Awake and removed in OnDestroy.
 */
using Core.Messaging;
using Pawn.Effects.Senders;
using Pawn.Player;
using Pawn.Stats;
using System.Collections;
using UnityEngine;

namespace Pawn.Ultimates
{	
	public abstract class UltimatePrefab : MonoBehaviour
	{
		private ModifierDictionary levelUpModifierDictionary = new ModifierDictionary();
		private ResourceDictionary resourceDictionary = new ResourceDictionary();

		protected StatContainer statContainer = new StatContainer();

		private int chargeNeeded;
		private float cooldownDuration;

		private int currentCharge;
		protected bool wasInterrupted;
		
		/// <summary>
		/// Always true when chargeNeeded is 0.
		/// </summary>
		private bool IsCharged => chargeNeeded <= currentCharge;
		private Coroutine ultimateRoutine;
		private Coroutine cooldownRoutine;
		/// <summary>
		/// The coroutine handles double as state: null means that phase is not running.
		/// </summary>
		private bool IsOnCooldown => cooldownRoutine != null;
		private bool IsDoingThing => ultimateRoutine != null;

		protected virtual float WarmupTime => 0;

		#region Mono Callbacks
		private void Awake()
		{
			UltimateMessageBus.OnUltimateKeyPress += ReactToKeyPress;
			GameplayMessageBus.EnemyDeath += ReactToEnemyDeath;
			GameplayMessageBus.LevelUp += LevelUp;
		}

		private void OnDestroy()
		{
			UltimateMessageBus.OnUltimateKeyPress -= ReactToKeyPress;
			GameplayMessageBus.EnemyDeath -= ReactToEnemyDeath;
			GameplayMessageBus.LevelUp -= LevelUp;
		}
		#endregion

		/// <summary>
		/// Copies the asset's values. The level-up modifiers are added to this instance's own
		/// dictionary.
		/// </summary>
		public void InjectData(Ultimate ultimate)
		{
			chargeNeeded = ultimate.chargeAmountNeeded;
			cooldownDuration = ultimate.cooldownDuration;

			statContainer.ApplyConfig(ultimate.statResourceConfig);
			ultimate.statResourceConfig.ApplyResourceConfig(resourceDictionary);

			foreach (var kvp in ultimate.levelUpModifierDictionary)
			{
				levelUpModifierDictionary.Add(kvp.Key, kvp.Value);
			}
		}

		#region Local Functions
		private void ReactToKeyPress()
		{
			if (!IsCharged || IsOnCooldown || IsDoingThing)
			{
				return;
			}

			// Charge resets on activation. The object is activated first, because Unity cannot
			// start a coroutine on an inactive object.
			currentCharge = 0;
			gameObject.SetActive(true);
			ultimateRoutine = StartCoroutine(DoThing());
		}

		private void ReactToEnemyDeath()
		{
			if (IsOnCooldown || IsDoingThing)
			{
				return;
			}

			// Charge has no upper bound here, so extra kills push the reported fraction past 1.
			// For example, 12 kills with 10 needed reports 1.2.
			currentCharge++;
			UltimateMessageBus.InvokeOnUltimateRecharge(chargeNeeded > 0 ? (float)currentCharge / chargeNeeded : 1f);
		}
		#endregion

		private IEnumerator DoThing()
		{
			First();
			yield return new WaitForSeconds(WarmupTime);

			// Remaining over this same stat gives the duration fraction. For example, 5 s total
			// with 2 s left reports 0.4.
			var durationTicker = new TeppichsTools.Time.Ticker(statContainer.GetStatValueOne(StatName.UltimateDuration));
			
			// Interrupt takes effect at the next frame's check, after the current During has run.
			while (!durationTicker.Tick(Time.deltaTime) && !wasInterrupted)
			{
				During();
				
				UltimateMessageBus.InvokeOnUltimateDurationTick(
					durationTicker.Remaining / statContainer.GetStatValueOne(StatName.UltimateDuration));
				yield return null;
			}

			// Reports 0 so charge displays start empty again.
			UltimateMessageBus.InvokeOnUltimateRecharge(0);
			Last();

			// The cooldown starts and the flags reset in the same frame, so no key press can slip
			// between the two phases.
			cooldownRoutine = StartCoroutine(Cooldown());
			wasInterrupted = false;
			ultimateRoutine = null;
		}

		protected abstract void First();
		protected abstract void During();
		protected abstract void Last();

		protected void Interrupt()
		{
			wasInterrupted = true;
		}

		#region LevelUp Functions

		/// <summary>
		/// The level number is not used. Each modifier is added once per level-up, and only to
		/// stats the container has.
		/// </summary>
		private void LevelUp(int level)
		{
			foreach (var modifierKVP in levelUpModifierDictionary)
			{
				var queriedStat = statContainer.GetStatNullable(modifierKVP.Key);
				queriedStat?.AddModifier(modifierKVP.Value);
			}
		}
		#endregion

		private IEnumerator Cooldown()
		{
			TeppichsTools.Time.Ticker cooldownTicker = new TeppichsTools.Time.Ticker(cooldownDuration);
			while (!cooldownTicker.Tick(Time.deltaTime))
			{
				// For example, a 4 s cooldown with 3 s remaining reports 1 - 3/4 = 0.25.
				UltimateMessageBus.InvokeOnUltimateCooldownTick(1f - cooldownTicker.Remaining / cooldownDuration);
				yield return null;
			}

			cooldownRoutine = null;
		}
	}
}
