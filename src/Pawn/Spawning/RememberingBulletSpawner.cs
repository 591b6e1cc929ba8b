/*
 * Answers bullet-spawn messages by taking a bullet of the requested prefab from a shared pool. It
 * places and configures the bullet from the projectile data, then spawns the muzzle flash that
 * matches its bullet type.
 */
using Core.Creation;
using Pawn.Weapons;
using Pawn.Effects.Senders.Users;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Spawning
{
	public class RememberingBulletSpawner : MonoBehaviour
	{
		private void OnEnable()
		{
			AbilityMessageBus.SpawnBullet += SpawnProjectile;
		}

		private void OnDisable()
		{
			AbilityMessageBus.SpawnBullet -= SpawnProjectile;
		}

		private void SpawnProjectile(RememberingBullet bulletPrefab, ProjectileData projectileData)
		{
			var bullet = Singleton<PrefabObjectPoolProvider<RememberingBullet>>.Instance.Next(bulletPrefab);

			var bulletTransform = bullet.transform;
			// The bullet is switched off while its position, rotation and speed are set, so
			// turning it back on runs its enable callbacks with the new placement. Damage and the
			// fields after it are assigned only after reactivation.
			bullet.gameObject.SetActive(false);

			bulletTransform.position = projectileData.startPosition;
			bulletTransform.rotation = projectileData.rotation;
			if (bullet.bulletMover != null)
			{
				bullet.bulletMover.speed = projectileData.speed;
			}
			bullet.gameObject.SetActive(true);
			bullet.damage = projectileData.baseDamage;
			bullet.criticalChance = projectileData.criticalChance;
			bullet.criticalMultiplier = projectileData.criticalMultiplier;
			bullet.AreaOfEffect = projectileData.areaOfEffect;
			bullet.effectDuration = projectileData.effectDuration;
			bullet.piercing = projectileData.piercing;
			bullet.sender = projectileData.sender;
			bullet.SetPlayerHostility(projectileData.isHostileToPlayer);
			// Bullet types other than these three spawn no muzzle effect.
			switch (bullet.bulletType)
			{
			case BulletType.Gun:
				VfxMessageBus.InvokeSpawnGunMuzzle(projectileData.startPosition, projectileData.rotation);
				break;
			case BulletType.Laser:
				VfxMessageBus.InvokeSpawnLaserMuzzle(projectileData.startPosition, projectileData.rotation);
				break;
			case BulletType.Photon:
				VfxMessageBus.InvokeSpawnPhotonBlasterMuzzle(projectileData.startPosition, projectileData.rotation);
				break;
			}
		}
	}
}
