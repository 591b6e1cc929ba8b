/*
 * Extends the bullet with a second, wider finder. After the base hit logic, whenever the direct
 * finder still reports targets not in memory, every other target within the explosion radius
 * receives a damage hit (zero damage when splash is off), knockback pointing away from the bullet,
 * and the modifiers.
 */
using System.Linq;
using System.Collections.Generic;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Player;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Effects.Senders.Users
{
    public class RememberingBulletImpact : RememberingBullet
    {
        [SerializeField]
        private CircleAreaTargetFinder impactTargetFinder;
        [SerializeField] 
        private float baseExplosionRadius = 4f;
        [SerializeField]
        private bool doSplashDamage;
        
        private List<EffectInvoker> ImpactTargets => 
            impactTargetFinder.FindTargets().Where(x => !CurrentTargets.Contains(x)).ToList();
        
        public override float AreaOfEffect
        {
            get => base.AreaOfEffect;
            set
            {
                base.AreaOfEffect = value;
                // Example: AreaOfEffect 1.5 with baseExplosionRadius 4 gives an impact range of 6;
                // the hit VFX size uses the same product times projectileVfxRangeMultiplier.
                impactTargetFinder.range = value * baseExplosionRadius;
            }
        }

        protected override void OnValidate()
        {
            base.OnValidate();
            // GetComponentsInChildren lists this object's components before its children's, so
            // index 1 is the second finder found, and the hierarchy needs at least two.
            impactTargetFinder = GetComponentsInChildren<CircleAreaTargetFinder>()[1];
        }

        protected override void Update()
        {
            base.Update();

            if (CurrentTargets.Count <= 0)
                return;

            foreach (var target in ImpactTargets)  
            {
                AddCriticalDamageEffectToTarget(target, doSplashDamage ? damage : .0f);
                AddKnockbackEffectToTarget(target);
                AddModifierEffectsToTarget(target);
            }
        }

        protected override void SpawnHitVfx(Vector3 adjustedTargetPosition, Quaternion hitVfxRotation)
        {
            switch (bulletType)
            {
                case BulletType.GatlingImpact:
                    VfxMessageBus.InvokeSpawnGatlingImpactHit(adjustedTargetPosition, Quaternion.identity,
                        AreaOfEffect * baseExplosionRadius * projectileVfxRangeMultiplier);
                    break;
                
                case BulletType.PlasmaNova:
                    VfxMessageBus.InvokeSpawnPlasmaNovaHit(adjustedTargetPosition, Quaternion.identity,
                        AreaOfEffect * baseExplosionRadius * projectileVfxRangeMultiplier);
                    break;
            }
        }

        protected override Vector3 GetKnockbackDirection(Vector3 targetPosition)
        {
            // A normalized outward push; a target exactly at the bullet's position gets a zero
            // vector.
            return (targetPosition - transform.position).normalized;
        }
    }
}
