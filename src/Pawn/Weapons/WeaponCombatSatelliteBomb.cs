/*
 * Drops a pooled bomb at a target position taken from a random enemy in range. Nothing is spawned
 * when RefreshTargetPosition reports no target.
 */
using Core.Creation;
using Pawn.Enemies;
using System.Linq;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Weapons
{
	public class WeaponCombatSatelliteBomb : WeaponCombatProjectile
	{
		[SerializeField]
		private SatelliteBomb bombPrefab;

		protected override void SpawnProjectile(int projectileNumber)
		{
			if (!RefreshTargetPosition())
			{
				return;
			}

			SatelliteBomb bomb = Singleton<PrefabObjectPoolProvider<SatelliteBomb>>.Instance.Next(bombPrefab);
			bomb.gameObject.SetActive(false);
			bomb.DropBomb(new SatelliteBombData()
			{
				position = targetPosition,
				speed = ProjectileSpeed,
				baseDamage = Damage,
				criticalChance = CriticalChance,
				criticalMultiplier = CriticalMultiplier,
				areaOfEffect = AreaOfEffect,
				duration = EffectDuration
			});
		}

		protected override Pawn FindValidTarget()
		{
			var enemies = Collector<Enemy>.collection
				.Where(e => IsEnemyInRange(e, transform.position))
				.ToList();

			// Skipping a random count picks an enemy uniformly, since the integer Range excludes
			// its upper bound. With no enemies, Range(0, 0) gives 0, and FirstOrDefault returns
			// null.
			return enemies.Skip(Random.Range(0, enemies.Count())).FirstOrDefault();
		}
	}
}
