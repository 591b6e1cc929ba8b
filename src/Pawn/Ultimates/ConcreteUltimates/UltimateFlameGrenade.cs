/*
 * Throws a flame grenade ahead of the player. First places a pooled FlameGrenade at a point
 * impactDistance in front of the player, and sets a pooled flyer to animate the throw from the
 * player to that point. Both receive timeToImpact, and WarmupTime returns the same value, so the
 * base class waits for the impact before starting its duration loop. During and Last do nothing.
 */
using Audio;
using Core.Creation;
using Pawn.Player;
using Pawn.Stats;
using Pawn.Ultimates.ConcreteUltimates.Parts;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Ultimates.ConcreteUltimates
{
	public class UltimateFlameGrenade : UltimatePrefab
	{
		[SerializeField]
		private float timeToImpact;
		[SerializeField]
		private float impactDistance;

		[SerializeField]
		private float flameInterval;

		private float knockbackDuration;
		private float knockbackVelocity;

		[SerializeField]
		private FlameGrenade flameGrenadePrefab;
		[SerializeField]
		private FlameGrenadeFlyer flameGrenadeFlyerPrefab;

		[SerializeField]
		private float projectileStartYOffset = 2f;
		[SerializeField, Range(0, 75)]
		private float projectileStartAngleInDegrees = 45f;


		[SerializeField]
		private AudioClip launchSfx;

		[SerializeField]
		private AudioEvent launchAudio;

		/// <summary>
		/// The base class waits this long after First before ticking the duration. For example,
		/// with timeToImpact 1.2, the duration starts 1.2 s after launch.
		/// </summary>
		protected override float WarmupTime => timeToImpact;
		#region Abstract Functions
		protected override void First()
		{
			// Positions come from the player's transform, not this object's. For example, with
			// impactDistance 8, the impact lands 8 units along the player's facing.
			Vector3 startLocation = Player.Player.playerTransform.position;
			Vector3 endLocation = startLocation + Player.Player.playerTransform.forward * impactDistance;


			// initialDelay equals timeToImpact, so the grenade's effect starts when the flyer
			// arrives. Damage, area and crit values are read from this ultimate's stats at launch.
			FlameGrenade flameGrenade = Singleton<PrefabObjectPoolProvider<FlameGrenade>>.Instance.Next(flameGrenadePrefab);
			flameGrenade.SetData(new FlameGrenadeData()
			{
				location = endLocation,
				initialDelay = timeToImpact,
				completeDuration = statContainer.GetStatValueOneNotZero(StatName.UltimateDuration),
				flameInterval = flameInterval,
				explosionDamage = statContainer.GetStatValue(StatName.Damage),
				flameDamage = statContainer.GetStatValue(StatName.DamageOverTime),
				areaRange = statContainer.GetStatValueOneNotZero(StatName.AreaOfEffect),
				critChance = statContainer.GetStatValue(StatName.CriticalChance),
				critMultiplier = statContainer.GetStatValue(StatName.CriticalMultiplier),
				knockbackDuration = knockbackDuration,
				knockbackVelocity = knockbackVelocity
			});

			// The flyer gets the same endpoints and timing, so its flight ends where the grenade
			// was placed.
			FlameGrenadeFlyer flameGrenadeFlyer = Singleton<PrefabObjectPoolProvider<FlameGrenadeFlyer>>.Instance.Next(flameGrenadeFlyerPrefab);
			flameGrenadeFlyer.SetData(new FlameGrenadeFlyerData()
			{
				timeToImpact = timeToImpact,
				projectileStartAngleInDegrees = projectileStartAngleInDegrees,
				projectileStartYOffset = projectileStartYOffset,
				startLocation = startLocation,
				endLocation = endLocation,
			});

			AudioMessageBus.InvokePlayAudioEvent(launchAudio);
		}

		protected override void During()
		{
		}

		protected override void Last()
		{
		}
		#endregion
	}
}
