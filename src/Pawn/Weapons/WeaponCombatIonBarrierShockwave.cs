/*
 * Ion barrier that also releases cyber bursts every time a shield charge breaks.
 */
using Core.Creation;
using Pawn.Spawning;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Weapons
{
    public class WeaponCombatIonBarrierShockwave : WeaponCombatIonBarrier
    {
        [SerializeField]
        private CyberBurst cyberBurstPrefab;

        protected override void BreakShield()
        {
            base.BreakShield();
            // Queues a full volley: the base DelayedAttack calls SpawnProjectile once per
            // projectile, spaced by ProjectileInterval.
            QueueAttack();
        }

        protected override void SpawnProjectile(int projectileNumber)
        {
            // Same pooled burst setup as the cyber burst weapon, using this weapon's stats.
            CyberBurst cyberBurst = Singleton<PrefabObjectPoolProvider<CyberBurst>>.Instance.Next(cyberBurstPrefab);

            cyberBurst.burstData = new CyberBurstData
            {
                speed = ProjectileSpeed,
                baseDamage = Damage,
                criticalChance = CriticalChance,
                criticalMultiplier = CriticalMultiplier,
                areaOfEffect = AreaOfEffect,
                effectDuration = EffectDuration
            };

            cyberBurst.Initialize();

            PlayAttackSound();
        }
    }
}
