/*
 * Rains missiles on the target. Once per attack, a pooled MissileRain receives the target, the
 * stats and the volley size. Each projectile step of the base volley then tells it to launch one
 * missile.
 */
using Core.Creation;
using Pawn.Spawning;
using TeppichsTools.Creation;
using UnityEngine;
using UnityEngine.Serialization;

namespace Pawn.Weapons
{
    public class WeaponCombatMissileRain : WeaponCombatProjectile
    {
        [FormerlySerializedAs("missileSalvePrefab")] [SerializeField]
        private MissileRain missileRainPrefab;

        private MissileRain missileRain;

        protected override void Attack()
        {
            missileRain = Singleton<PrefabObjectPoolProvider<MissileRain>>.Instance.Next(missileRainPrefab);
            // Lifetime covers the distance plus 5 units at projectile speed: 15 units at speed 10
            // gives 2 seconds.
            missileRain.Initialize(new MissileRainData
            {
                targetPosition = targetPosition,
                sourcePosition = transform.position,
                lifetime = (Mathf.Abs((targetPosition - transform.position).magnitude) + 5) / ProjectileSpeed,
                projectileSpeed = ProjectileSpeed,
                effectDuration = EffectDuration,
                baseDamage = Damage,
                criticalChance = CriticalChance,
                criticalMultiplier = CriticalMultiplier,
                areaOfEffect = AreaOfEffect,
                interval = ProjectileInterval,
                projectileCount = TotalProjectileAmount
            });
            // Initialized before base.Attack queues the volley, so SpawnProjectile finds
            // missileRain already set.
            base.Attack();
            PlayAttackSound();
        }

        protected override void SpawnProjectile(int projectileNumber)
        {
            missileRain.LaunchMissile();
        }
    }
}
