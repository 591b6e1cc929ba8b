/*
 * When its payload lands, the enemy spawns a bullet through the ability message bus, but only if
 * the target is in damage range at that moment. The bullet data is built fresh for each shot from
 * the muzzle position, the spawn rotation, bulletSpeed and the enemy's Damage, AreaOfEffect and
 * Duration stats. Subclasses can override the muzzle position and rotation.
 */
using Pawn.Effects.Senders.Users;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatProjectile : EnemyCombat
  {
    [SerializeField, Range(1, 50)] private float bulletSpeed = 10;

    [SerializeField] private RememberingBullet bulletPrefab;
    [SerializeField] protected Transform muzzleTransform;

    /// <summary>
    /// Without a muzzle transform the bullet starts getHitRadius units in front of the enemy, e.g.
    /// 0.5 units ahead for a radius of 0.5.
    /// </summary>
    protected virtual Vector3 MuzzlePosition => muzzleTransform != null ? muzzleTransform.position : transform.position + attackingEnemy.getHitRadius * transform.forward;
    protected virtual Quaternion ProjectileSpawnRotation => transform.rotation;

    protected ProjectileData ProjectileData =>
      new ProjectileData(MuzzlePosition, ProjectileSpawnRotation, bulletSpeed,
        EnemyStats.GetStatValue(StatName.Damage),
        0,
        1,
        EnemyStats.GetStatValueOneNotZero(StatName.AreaOfEffect),
        EnemyStats.GetStatValueOneNotZero(StatName.Duration),
        0,
        true,
        null
      );

    protected override void DeliverPayload (WeaponData weapon)
    {
      if (!CheckTargetDamageRange()) return;

      AbilityMessageBus.InvokeSpawnBullet(bulletPrefab, ProjectileData);
    }
  }
}
