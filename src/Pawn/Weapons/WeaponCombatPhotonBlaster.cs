/*
 * Fires pairs of bullets from both sides of the player along the player's facing, not toward a
 * target. It fires every cooldown whether or not an enemy is near.
 */
using Core;
using Pawn.Effects.Senders.Users;
using Pawn.Player;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatPhotonBlaster : WeaponCombatProjectile
    {
        [SerializeField]
        protected float bulletSpawnPointOffset = 0.5f;

        [SerializeField, Range(0, 1)]
        protected float randomForwardOffset = 0.1f;

        /// <summary>
        /// Each read rolls a new jitter between -0.5 and 0.5 times randomForwardOffset along the
        /// player's forward, so the two bullets of a pair are staggered independently.
        /// </summary>
        protected Vector3 RandomBulletForwardOffset =>
            Player.Player.playerTransform.forward * (Random.value - .5f) * randomForwardOffset;

        /// <summary>
        /// Example: a player chance of 0.1 plus a weapon bonus of 0.05 gives 0.15.
        /// </summary>
        protected override float CriticalChance => base.CriticalChance + 
                                         weaponStats.GetStatValue(Stats.StatName.CriticalChancePhotonBlaster);

        protected override void SpawnProjectile(int projectileNumber)
        {
            Transform playerTransform = Player.Player.playerTransform;
            Vector3 offset = playerTransform.right * bulletSpawnPointOffset;

            Vector3 playerPosition = playerTransform.position;
            Quaternion playerRotation = playerTransform.rotation;
            
            // One bullet on each side, offset along the player's right vector, so each
            // SpawnProjectile call yields two bullets.
            Vector3[] positions =
            {
                playerPosition - offset + RandomBulletForwardOffset,
                playerPosition + offset + RandomBulletForwardOffset
            };

            foreach (Vector3 position in positions)
            {
                AbilityMessageBus.InvokeSpawnBullet(bulletPrefab,
                    new ProjectileData(position, playerRotation, ProjectileSpeed, Damage, CriticalChance, CriticalMultiplier,
                        AreaOfEffect, EffectDuration, Piercing));
            }

            PlayAttackSound();
        }

        protected override bool RefreshTargetPosition()
        {
            // Any value other than Vector3.down lets Attack through.
            targetPosition = Vector3.one;
            return true;
        }
    }
}
