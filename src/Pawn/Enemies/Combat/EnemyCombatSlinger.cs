/*
 * Enemy attack that lobs an arcing projectile at the spot where the player stood when the attack
 * began. Turning is blocked from attack start to attack end. On delivery it takes a pooled
 * projectile and a pooled impact zone and places the zone on the locked spot. When the projectile
 * lands it is hidden and the impact audio plays. The payload lands only if the impact zone's
 * Impact returns true.
 */
using Audio;
using Movement;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using UnityEngine;
using TeppichsTools.Creation;
using Core.Creation;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatSlinger : EnemyCombat
    {
        [SerializeField] private ArcingMovement projectilePrefab;
        
        [SerializeField] private SlingerImpactVfxController impactZonePrefab;
        
        [SerializeField] private AudioClip impactClip;
        [SerializeField] private AudioEvent impactAudio;

        private Vector3 lockedTargetPosition;

        protected override void AtAttackStart()
        {
            attackingEnemy.isTurningBlocked = true;
            // The position is fixed here, so a player who moves after the wind-up can dodge the
            // shot.
            lockedTargetPosition = target.transform.position;
        }

        protected override void DeliverPayload(WeaponData weapon)
        {
            ArcingMovement projectile = PrefabObjectPoolProvider<ArcingMovement>.Instance.Next(projectilePrefab);
            SlingerImpactVfxController impactZone = PrefabObjectPoolProvider<SlingerImpactVfxController>.Instance.Next(impactZonePrefab);
            impactZone.transform.position = lockedTargetPosition;

            projectile.Launch(transform.position, transform.rotation, lockedTargetPosition,
                () =>
                {
                    // The pooled projectile is deactivated on landing, which frees it for later
                    // use.
                    projectile.gameObject.SetActive(false);
                    AudioMessageBus.InvokePlayAudioEvent(impactAudio);
                    if (impactZone.Impact())
                    {
                        base.DeliverPayload(weaponData);
                    }
                });
        }

        protected override void AtAttackEnd()
        {
            attackingEnemy.isTurningBlocked = false;
        }

        protected override bool CheckTarget(float range)
        {
            target = Player.Player.player;
            return target && Player.Player.playerTransform && CheckRange(range);
        }
    }
}
