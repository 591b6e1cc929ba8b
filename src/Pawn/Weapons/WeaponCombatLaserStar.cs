/*
 * Spreads lasers evenly in a circle around a rotating mount whose spin speed follows projectile
 * speed.
 */
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatLaserStar : WeaponCombatRectangleProjectile
    {
        [SerializeField]
        private WeaponRotator weaponRotator;

        protected override Quaternion ProjectileRotation(int projectileNumber)
        {
            // Example: with 4 projectiles the angles are 0, 90, 180 and 270 degrees.
            return Quaternion.AngleAxis(projectileNumber * (360f / TotalProjectileAmount), Vector3.up);
        }

        protected override Quaternion ProjectileSpawnRotation => weaponRotator.transform.rotation;

        void OnValidate()
        {
            weaponRotator = GetComponent<WeaponRotator>();
        }

        protected override void Attack()
        {
            // Set before base.Attack, so the mount turns at the current speed during this volley.
            weaponRotator.Speed = ProjectileSpeed;
            base.Attack();
        }
    }
}
