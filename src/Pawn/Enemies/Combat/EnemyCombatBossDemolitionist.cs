/*
 * Demolitionist boss whose special damage fires a timed salvo of missiles around the player. Each
 * missile takes a distinct, evenly spaced angle slot, shifted by one random base angle plus a
 * small jitter, at a random distance from the player. A pooled vfx controller applies the damage
 * after the hit delay.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Creation;
using Pawn.Effects.ConcreteEffects;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatBossDemolitionist : EnemyCombatBoss
    {
        /// <summary>
        /// Needs at least specialAttackProjectileCount entries, one launch point per missile.
        /// </summary>
        [SerializeField] Transform[] missileSocketTransforms = new Transform[3];
        [SerializeField] int specialAttackProjectileCount = 3;
        [SerializeField] float specialAttackProjectileInterval = 1;
        [SerializeField] float specialAttackProjectileHitDelay = 0.5f;
        [SerializeField] float specialAttackProjectileAoE = 5f;
        [SerializeField] float specialAttackProjectileRadius = 1f;
        [SerializeField] float specialAttackImpactRandomization = 5;
        [SerializeField] DemolitionistVfxController vfxPrefab;
        [SerializeField] TurnOffAfterTime missilePrefab;
        /// <summary>
        /// Fraction of the AoE radius used as the minimum impact distance from the player.
        /// </summary>
        [SerializeField, Range(0, 1)] float specialAttackMinimumDistanceToCenter;

        protected override void DoSpecialDamage()
        {
            StartCoroutine(SpawnProjectiles());
        }

        IEnumerator SpawnProjectiles()
        {
            var impactAngles = new List<float>();
            // Example: a count of 3 gives slots at 0, 120 and 240 degrees.
            float unitAngle = 360f / specialAttackProjectileCount;
            for (int i = 0; i < specialAttackProjectileCount; i++)
            {
                impactAngles.Add(unitAngle * i);
            }
            float baseImpactAngle = Random.Range(0f, 360f);
            for (int i = 0; i < specialAttackProjectileCount; i++)
            {
                var vfx = Singleton<PrefabObjectPoolProvider<DemolitionistVfxController>>.Instance.Next(vfxPrefab);
                Singleton<PrefabObjectPoolProvider<TurnOffAfterTime>>.Instance.Next(missilePrefab).transform.position = missileSocketTransforms[i].position;
                var damageEffect = new CriticalDamageEffect(statContainer.GetStatValueOne(StatName.SpecialDamage));
                // Each slot is drawn at random and removed, so no two missiles share a slot.
                var impactIndex = Random.Range(0, impactAngles.Count);
                // With a base of 50 and a jitter of 5, slot 120 lands between 165 and 175 degrees.
                float impactAngle = baseImpactAngle + impactAngles[impactIndex] + Random.Range(-specialAttackImpactRandomization, specialAttackImpactRandomization);
                impactAngles.RemoveAt(impactIndex);
                float range = Random.Range(specialAttackProjectileAoE * specialAttackMinimumDistanceToCenter, specialAttackProjectileAoE);
                // Angle 0 points along world +Z and 90 along +X, at a distance of range from the
                // player.
                var targetPos = Quaternion.Euler(0, impactAngle, 0) * Vector3.forward * range;
                // The player's position is read per missile, so later missiles aim around where
                // the player is at their launch.
                targetPos += Player.Player.playerTransform.position;
                vfx.Initialize(specialAttackProjectileHitDelay, damageEffect, targetPos, specialAttackProjectileRadius);

                // Missiles launch one per interval, so a salvo of 3 spans 2 intervals after the
                // first.
                yield return new WaitForSeconds(specialAttackProjectileInterval);
            }
        }
    }
}
