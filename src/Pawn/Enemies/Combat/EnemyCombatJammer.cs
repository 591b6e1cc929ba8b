/*
 * The Jammer fires projectiles in random directions. Before each shot it spins the muzzle parent
 * to a random yaw and spawns the bullet along the muzzle's forward. Each cooldown is randomly
 * varied, and its target is always the player.
 */
using Pawn.Player;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatJammer : EnemyCombatProjectile
  {
    protected override Quaternion ProjectileSpawnRotation => Quaternion.LookRotation(muzzleTransform.forward);
    [SerializeField] private float cooldownVariance = 3;
    [SerializeField] private Transform muzzleParent;

    protected override float GetAttackCooldown (WeaponData weapon)
    {
      // Adds up to ±cooldownVariance, e.g. a base of 4 with variance 3 gives 1 to 7 seconds.
      return base.GetAttackCooldown(weapon) + Random.Range(-1f, 1f) * cooldownVariance;
    }

    protected override void DeliverPayload (WeaponData weapon)
    {
      muzzleParent.rotation = Quaternion.Euler(Vector3.up * Random.Range(0f, 360f));
      base.DeliverPayload(weapon);
    }

    protected override bool CheckTarget (float range)
    {
      target = Player.Player.player;
      return target != null && target.transform != null && CheckRange(range);
    }
  }
}
