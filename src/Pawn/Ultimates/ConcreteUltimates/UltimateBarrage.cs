/*
 * Fires rings of eight bullets around this object while the ultimate runs. First fires one ring
 * and resets the repeat ticker, During fires another ring each time the ticker elapses, and Last
 * clears the interruptable flag. While enabled it listens to virtual pad updates, and it calls
 * Interrupt on a touch-down or on movement, but only while isInterruptable is true. Bullet stats
 * are read from the inherited statContainer, and bullets are spawned through the ability message
 * bus.
 */
using Audio;
using Core.Input;
using Pawn.Effects.Senders.Users;
using Pawn.Spawning;
using Pawn.Weapons;
using Pawn.Stats;
using TeppichsTools.Time;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Ultimates.ConcreteUltimates
{
	public class UltimateBarrage : UltimatePrefab
	{
		[SerializeField, Range(0, 180)]
		private float maxAngle = 15f;

		[SerializeField, Range(0, 5)]
		private float spawnOffset = 1.5f;

		[SerializeField, Min(0.001f)]
		private float delayBetweenBullets;

		[SerializeField]
		private RememberingBullet bulletPrefab;

		[SerializeField]
		private AudioClip barrageBurstSfx;

		[SerializeField]
		private AudioEvent barrageBurstAudio;

		private RepeatTicker bulletSpawnRepeatTicker;

		/// <summary>
		/// Picks a random sign and then scales a second random value, so the result lies between
		/// -maxAngle and +maxAngle. For example, with maxAngle 15, a first value of 0.3 gives +1
		/// and a second value of 0.4 gives 6 degrees.
		/// </summary>
		private float RandomSpawnAngle => ((Random.value < 0.5f) ? 1 : -1) * Random.value * maxAngle;

		private bool isInterruptable = false;

		#region Mono Callbacks
		private void Start()
		{
			// Built in Start from delayBetweenBullets, whose Min attribute keeps the interval
			// above zero.
			bulletSpawnRepeatTicker = new RepeatTicker(delayBetweenBullets);
		}

		private void OnEnable()
		{
			InputController.VirtualPadUpdate += ReactToPlayerInput;
		}

		private void OnDisable()
		{
			InputController.VirtualPadUpdate -= ReactToPlayerInput;
		}
		#endregion

		private void ReactToPlayerInput(InputController.InputData inputData)
		{
			if (!isInterruptable)
			{
				return;
			}

			if (inputData.isTouchDown || !inputData.IsStandingStill)
			{
				Interrupt();
			}
		}

		protected override void First()
		{	
			SpawnBullets();
			// Resetting right after the first ring makes the later rings follow from this one.
			bulletSpawnRepeatTicker.Reset();
		}

		protected override void During()
		{
			if (bulletSpawnRepeatTicker.Tick(Time.deltaTime))
			{
				SpawnBullets();
			}
		}

		protected override void Last()
		{
			isInterruptable = false;
		}

		#region Local Functions

		private void SpawnBullets()
		{
			Vector3 startPosition = transform.position;
			float speed = statContainer.GetStatValue(StatName.ProjectileSpeed);
			float baseDamage = statContainer.GetStatValue(StatName.Damage);
			float critChance = statContainer.GetStatValue(StatName.CriticalChance);
			float critMultiplier = statContainer.GetStatValueOne(StatName.CriticalMultiplier);
			// Area and effect duration are fixed here rather than read from stats.
			float areaOfEffect = 1;
			float effectDuration = 0;
			int piercing = (int)statContainer.GetStatValue(StatName.Piercing);
			Quaternion rotation = Quaternion.identity;
			
			ProjectileData projectileData = new ProjectileData(startPosition, rotation, speed, baseDamage, critChance,
				critMultiplier, areaOfEffect, effectDuration, piercing);

			// Spacing of 45 degrees times eight covers a full circle, and each bullet is jittered
			// by RandomSpawnAngle. For example, i = 2 with a jitter of 6 aims at 96 degrees and
			// spawns spawnOffset units out along that direction.
			for (int i = 0; i < 8; i++)
			{
				Quaternion randomRot = Quaternion.Euler(0, 45 * i + RandomSpawnAngle, 0);
				Vector3 randomOffset = (randomRot * transform.forward) * spawnOffset;
				// The same ProjectileData is reused, so position and rotation are overwritten
				// before each spawn call.
				projectileData.startPosition = startPosition + randomOffset;
				projectileData.rotation = randomRot;
				
				AbilityMessageBus.InvokeSpawnBullet(bulletPrefab,projectileData);
			}

			// One audio event is played per ring, not per bullet.
			AudioMessageBus.InvokePlayAudioEvent(barrageBurstAudio);
		}
		#endregion
	}
}
