/*
 * The parasite bursts around itself. Each payload launches a pooled burst effect at its own
 * position, sized by the AreaOfEffect stat, and the base damage is passed to that effect as a
 * callback. Cooldowns are randomly varied, and the target is always the player.
 */
using Core;
using Core.Creation;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Stats;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatParasite : EnemyCombat
  {
    [SerializeField] private float cooldownVariance = 3;
    [SerializeField] private ParasiteBurstVfxController parasiteBurstPrefab;

    protected override float GetAttackCooldown (WeaponData weapon)
    {
      // Adds up to ±cooldownVariance seconds to the base cooldown.
      return base.GetAttackCooldown(weapon) + Random.Range(-1f, 1f) * cooldownVariance;
    }

    protected override void DeliverPayload (WeaponData weapon)
    {
      var vfx = Singleton<PrefabObjectPoolProvider<ParasiteBurstVfxController>>.Instance.Next(parasiteBurstPrefab);
      vfx.Launch(
        transform.position,
        statContainer.GetStatValueOneNotZero(StatName.AreaOfEffect),
        () => base.DeliverPayload(weapon)
        );
    }

    protected override bool CheckTarget (float range)
    {
      target = Player.Player.player;
      return target != null && target.transform != null && CheckRange(range);
    }
  }
}
