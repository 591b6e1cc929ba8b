/*
 * Fires pooled laser rectangles from the muzzle, fanned to alternating sides. Each rectangle gets
 * its duration, range, damage, crit and area values from the base projectile weapon, and each
 * spawn plays the attack sound.
 */
using Pawn.Effects.Senders.Users;
using System;
using TeppichsTools.Creation.Pools;
using UnityEngine;

namespace Pawn.Weapons
{
	/*
	 * Represents the Projectile-Version of a Rectangle-Weapon.
	 * It projects a beam in the facing forward-direction until its Range is reached.
	 *
	 */
	public class WeaponCombatRectangleProjectile : WeaponCombatProjectile
	{
		[SerializeField, Range(0, 360)]
		protected float angleBetweenProjectiles = 45f;

		[SerializeField]
		private LaserRectangleShape rectanglePrefab;

		[SerializeField]
		private FollowPlayerMovement followPlayerMovement;

		private PrefabObjectPool<LaserRectangleShape> shapePool;

		/// <summary>
		/// Runs in the editor and replaces the field with this object's own FollowPlayerMovement.
		/// </summary>
		private void OnValidate()
		{
			followPlayerMovement = GetComponent<FollowPlayerMovement>();
		}

		private void Start()
		{
			shapePool = new PrefabObjectPool<LaserRectangleShape>(rectanglePrefab, transform);
		}

		/// <summary>
		/// The angle is (-1)^n times floor((n+1)/2) times angleBetweenProjectiles. With 45 degrees,
		/// n = 0, 1, 2, 3 give 0, -45, +45 and -90.
		/// </summary>
		protected virtual Quaternion ProjectileRotation(int projectileNumber)
		{
			return Quaternion.AngleAxis((float)Math.Pow(-1, projectileNumber) *
										Mathf.Floor((projectileNumber + 1) * .5f) * angleBetweenProjectiles, Vector3.up);
		}

		/// <summary>
		/// Starts at the muzzle, adds the fanned, spawn-rotated forward direction scaled by
		/// projectileSpawnOffset, and subtracts followPlayerMovement's offset.
		/// </summary>
		private Vector3 ProjectilePosition(int projectileNumber)
		{
			return muzzle.position + ProjectileRotation(projectileNumber) * (projectileSpawnOffset * (
				ProjectileSpawnRotation * transform.forward)) - followPlayerMovement.offset;
		}

		protected override void SpawnProjectile(int projectileNumber)
		{
			LaserRectangleShape projectile = shapePool.Next();
			projectile.transform.position = ProjectilePosition(projectileNumber);
			// Set as localRotation because the pool was created with this transform.
			projectile.transform.localRotation = (ProjectileRotation(projectileNumber) * ProjectileSpawnRotation);

			projectile.InjectData(new LaserRectangleShapeData()
			{
				duration = EffectDuration,
				range = Range,
				damage = Damage,
				criticalChance = CriticalChance,
				criticalMultiplier = CriticalMultiplier,
				areaOfEffect = AreaOfEffect,
			});
			
			PlayAttackSound();
		}
	}
}
