/*
 * Projectile enemy that fires from its left and right muzzles in turn. It tells the animator which
 * muzzle is in use.
 */
using JetBrains.Annotations;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatTurret : EnemyCombatProjectile
    {
        [SerializeField] private Transform muzzleL;
        [SerializeField] private Transform muzzleR;
        private bool useLeftMuzzle;

        protected override Vector3 MuzzlePosition
        {
            get
            {
                // Without both muzzles set, it falls back to the base muzzle position.
                if (muzzleL == null || muzzleR == null)
                {
                    return base.MuzzlePosition;
                }

                Vector3 pos = useLeftMuzzle ? muzzleL.position : muzzleR.position;
                // Uses the muzzle's horizontal position at the turret's own height.
                return new Vector3(pos.x, transform.position.y, pos.z);
            }
        }

        protected override void DeliverPayload(WeaponData weapon)
        {
            // Shots refused as out of range don't flip the muzzle, so the order left, right, left
            // holds across shots that actually fire.
            if (!CheckTargetDamageRange())
            {
                return;
            }
            useLeftMuzzle = !useLeftMuzzle;
            AnimationSetter.SetAnimationBool(animator, "UseLeftMuzzle", useLeftMuzzle);
            base.DeliverPayload(weapon);
        }
    }
}
