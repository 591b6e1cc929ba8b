/*
 * Photon blaster that, on a critical roll, also fires a mirrored pair of bullets backward from the
 * player.
 */
using Pawn.Player;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatPhotonBlasterReplica : WeaponCombatPhotonBlaster
    {
        protected override void SpawnProjectile(int projectileNumber)
        {
            base.SpawnProjectile(projectileNumber);

            // The extra pair fires only when the roll is below CriticalChance; at 0.25 that is
            // about one call in four.
            if (Random.value >= CriticalChance) return;

            Transform playerTransform = Player.Player.playerTransform;
            Vector3 offset = playerTransform.right * bulletSpawnPointOffset;
            Vector3 eulerAngles = playerTransform.rotation.eulerAngles;
            // Adding 180 degrees of yaw turns the pair to face behind the player, and the forward
            // jitter is subtracted to match.
            Quaternion playerRotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y + 180, eulerAngles.z);

            Vector3[] positions =
            {
                playerTransform.position - offset - RandomBulletForwardOffset,
                playerTransform.position + offset - RandomBulletForwardOffset
            };

            foreach (Vector3 position in positions)
            {
                AbilityMessageBus.InvokeSpawnBullet(bulletPrefab,
                    new ProjectileData(position, playerRotation, ProjectileSpeed, Damage, CriticalChance, CriticalMultiplier,
                        AreaOfEffect, EffectDuration, Piercing));
            }
        }
    }
}
