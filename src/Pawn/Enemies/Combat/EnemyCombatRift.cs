/*
 * Enemy attack aimed at the player: it places a pooled rift explosion at the enemy's position. It
 * applies the normal payload only if the player is still inside the area of effect when the
 * explosion's callback runs. Attack cooldowns are jittered so several rifts don't fire in step.
 */
using System;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using UnityEngine;
using TeppichsTools.Creation;
using Core.Creation;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatRift : EnemyCombat
    {
        [SerializeField] private RiftExplosionVfxController riftExplosionPrefab;
        private float AreaOfEffect => statContainer.GetStatValueOneNotZero(Stats.StatName.AreaOfEffect);
        [SerializeField] private float cooldownVariance = 3f;


        protected override float GetAttackCooldown(WeaponData weapon)
        {
            // Adds up to cooldownVariance either way. A base of 5 with variance 3 gives a cooldown
            // between 2 and 8.
            return base.GetAttackCooldown(weapon) + UnityEngine.Random.Range(-1f, 1f) * cooldownVariance;
        }

        protected override void DeliverPayload(WeaponData weapon)
        {
            RiftExplosionVfxController explosion =
                PrefabObjectPoolProvider<RiftExplosionVfxController>.Instance.Next(riftExplosionPrefab);
            explosion.transform.position = transform.position;

            explosion.Launch(AreaOfEffect,
                () =>
                {
                    // The distance is checked when the callback fires, not at launch, so the
                    // player can leave the area while the explosion plays out.
                    if (Vector3.Distance(target.transform.position, transform.position) - target.getHitRadius <=
                        AreaOfEffect)
                    {
                        base.DeliverPayload(weapon);
                    }
                });
        }

        protected override bool CheckTarget(float range)
        {
            // The target is reset to the player on every check.
            target = Player.Player.player;
            return target != null && target.transform != null && CheckRange(range);
        }
    }
}
