/*
 * Fires a single laser whose damage and area grow with the inherited projectile count instead of
 * adding more lasers.
 */
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatLaserPulsar : WeaponCombatRectangleProjectile
    {
        [SerializeField]
        private float additionalDamageMultiplier = 1;

        [SerializeField]
        private float additionalAOEMultiplier = 1;

        /// <summary>
        /// Example: 3 projectiles and base damage 10 give one laser dealing 30.
        /// </summary>
        protected override float Damage => base.Damage * base.TotalProjectileAmount * additionalDamageMultiplier;
        protected override float AreaOfEffect => base.AreaOfEffect * base.TotalProjectileAmount * additionalAOEMultiplier;

        //Always only one laser
        protected override int TotalProjectileAmount => 1;
    }
}
