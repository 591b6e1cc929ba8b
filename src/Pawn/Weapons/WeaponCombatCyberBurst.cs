/*
 * Fires pooled cyber bursts loaded with the current stat values. With continousInterval on, it
 * fires every cooldown whether or not an enemy is present.
 */
using Core.Creation;
using Pawn.Spawning;
using TeppichsTools.Creation;
using UnityEngine;
using UnityEngine.Serialization;

namespace Pawn.Weapons
{
    public class WeaponCombatCyberBurst : WeaponCombatProjectile
    {
        [SerializeField]
        private bool continousInterval = true;

        [FormerlySerializedAs("techBurstPrefab")] [SerializeField]
        private CyberBurst cyberBurstPrefab;

        private void Start()
        {
            // Any value other than Vector3.down lets Attack pass its no-target guard.
            targetPosition = Vector3.one;
        }

        protected override void SpawnProjectile(int projectileNumber)
        {
            // Data is set before Initialize, so the burst starts from this volley's stats.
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

        protected override bool RefreshTargetPosition()
        {
            // With continuous firing off, the base search still updates targetPosition. If it
            // finds nothing, targetPosition becomes Vector3.down and Attack returns early, even
            // though this method returns true.
            if (!continousInterval)
            {
                base.RefreshTargetPosition();
            }
            return true;
        }
    }
}
