/*
 * Blade weapon that damages whatever it touches. Every frame it gathers enemies and destructibles
 * within the Hitbox stat of its position. Each one not in targetMemory receives critical damage
 * and knockback away from the player, and is then remembered. A forget coroutine clears the memory
 * forgetDelay after the first hit of a window, so each target is hit at most once per window. The
 * attack sound is throttled by soundCooldown.
 */
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Enemies;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pawn.Weapons
{
	public class WeaponCombatRazorBlade : WeaponCombat
	{
		[SerializeField, Range(0.1f, 3f)]
		private float forgetDelay = 1.5f;
		[SerializeField, Range(0.01f, 3f)]
		private float soundCooldown = 0.2f;
		[SerializeField]
		private KnockbackData knockbackData = new KnockbackData();

		/// <summary>
		/// Invokers already hit in the current forget window.
		/// </summary>
		private List<EffectInvoker> targetMemory = new List<EffectInvoker>();

		private Coroutine forgetRoutine;
		private bool IsForgetting => forgetRoutine != null;

		private Coroutine soundCooldownRoutine;
		private bool IsSoundCooldown => soundCooldownRoutine != null;

		#region Mono Callbacks
		private void Start()
		{
			AbilityMessageBus.InvokeAbilityFire(ability);
		}

		private void Update()
		{
			var dronePosition = transform.position;
			// Enemies use their pawn distance; destructibles also account for their own hit
			// radius. Both are compared with the same Hitbox stat.
			var hitsFromEnemies = from enemy in Collector<Enemy>.collection
														where IsEnemyInAreaOfEffect(enemy, dronePosition)
														select enemy.effectInvoker;
			var hitsFromDestructibles = from destructible in Collector<Destructible>.collection
																	where IsTargetInAreaOfEffect(destructible.Transform.position, dronePosition, destructible.getHitRadius)
																	select destructible.effectInvoker;

			// Union drops any invoker found in both sets, and the filter skips targets already
			// hit.
			var currentTargets = from invoker in hitsFromEnemies.Union(hitsFromDestructibles)
													 where !targetMemory.Contains(invoker)
													 select invoker;

			//can be inlined but then 'var' will be unclear
			var effectsToInvokeOn = currentTargets.ToList();

			// Loops over the ToList snapshot, so adding to targetMemory does not feed back into
			// the lazy query.
			foreach (var hitInvoker in effectsToInvokeOn)
			{
				targetMemory.Add(hitInvoker);

				// Damage is the weapon's Damage times the player's DamageMultiplier. For example,
				// 10 times 1.5 gives 15 before the crit roll.
				hitInvoker.AddEffect(new CriticalDamageEffect(weaponStats.GetStatValue(StatName.Damage) *
					PlayerStats.GetStatValue(StatName.DamageMultiplier),
					PlayerStats.GetStatValue(StatName.CriticalChance),
					PlayerStats.GetStatValueOne(StatName.CriticalMultiplier),
					true, transform.position));

				var multiplier = PlayerStats.GetStatValueOneNotZero(StatName.KnockbackMultiplier); 
				// The push points from the player toward the blade, so targets move outward. For
				// example, duration 0.2 with multiplier 2 lasts 0.4.
				hitInvoker.AddEffect(new KnockbackEffect(knockbackData.duration * multiplier,
					knockbackData.velocity * multiplier,
					(transform.position - Player.Player.playerTransform.position).normalized));

				// Starts only when no forget is running, so the window counts from the first hit
				// after a clear. For example, with forgetDelay 1.5, hits at 0 s and 1 s are both
				// forgotten at 1.5 s.
				if (!IsForgetting)
				{
					StartForgetting();
				}

				// The sound plays at most once per soundCooldown, however many targets are hit.
				if (!IsSoundCooldown)
				{
					StartSoundCooldown();
				}
			}
		}
		#endregion

		#region Local Functions 
		private bool IsEnemyInAreaOfEffect(Pawn enemy, Vector3 dronePosition)
		{
			return DistanceToPosition(enemy, dronePosition) < weaponStats.GetStatValueOne(StatName.Hitbox);
		}

		private bool IsTargetInAreaOfEffect(Vector3 targetPosition, Vector3 dronePosition, float getHitRadius)
		{
			return DistanceBetween(targetPosition,dronePosition, getHitRadius) < weaponStats.GetStatValueOne(StatName.Hitbox);
		}

		private void StartForgetting()
		{
			forgetRoutine = StartCoroutine(Forgetting());
		}

		private void StartSoundCooldown()
		{
			PlayAttackSound();
			soundCooldownRoutine = StartCoroutine(SoundCooldown());
		}
		#endregion

		private IEnumerator Forgetting()
		{
			yield return new WaitForSeconds(forgetDelay);
			targetMemory.Clear();
			forgetRoutine = null;
		}

		private IEnumerator SoundCooldown()
		{
			yield return new WaitForSeconds(soundCooldown);
			soundCooldownRoutine = null;
		}
	}
}
