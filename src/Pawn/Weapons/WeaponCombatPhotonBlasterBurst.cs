/*
 * Photon blaster whose cooldown is sometimes shortened by a critical roll.
 */
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatPhotonBlasterBurst : WeaponCombatPhotonBlaster
    {
        [SerializeField]
        private float cooldownMultiplierOnCritical = .3f;

        /// <summary>
        /// Rolled on each read. With a critical chance of 0.2, about one cooldown in five shrinks,
        /// for example from 2 seconds to 0.6.
        /// </summary>
        protected override float CooldownDuration => base.CooldownDuration * (Random.value < CriticalChance ? cooldownMultiplierOnCritical : 1);
    }
}
