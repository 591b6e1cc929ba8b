/*
 * A projectile that each frame applies damage, optional knockback and optional timed stat
 * modifiers to targets found by its circle finder. It remembers each target so that target is hit
 * once per flight. It deactivates itself when its pierce count is exceeded or when an obstacle
 * lies within its radius. AreaOfEffect ties the finder radius to the projectile VFX scale.
 * Subclasses hook in through the virtual Update, AreaOfEffect, knockback direction and hit VFX
 * methods.
 */
using System.Linq;
using System.Collections.Generic;
using Core;
using Movement;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Effects.Senders.Users
{
    public class RememberingBullet : MonoBehaviour
    {
        [SerializeField]
        public BulletType bulletType;
        [SerializeField]
        private ModifierDictionary statModifiers = new ModifierDictionary();
        [HideInInspector]
        public float damage = 1f;
        [HideInInspector]
        public float criticalChance;
        [HideInInspector]
        public float criticalMultiplier = 1f;
        [HideInInspector]
        public float effectDuration = 0f;
        private float areaOfEffect = 1f;
        
        /// <summary>
        /// Example: a value of 2 makes the finder range 2 and sets the VFX scale to 2 times
        /// projectileVfxRangeMultiplier on every axis.
        /// </summary>
        public virtual float AreaOfEffect
        {
            get => areaOfEffect;
            set
            {
                areaOfEffect = value;
                areaTargetFinder.range = value;
                
                var newVfxScale = projectileVfxRangeMultiplier * value;
                scalableProjectileVfx.localScale = new Vector3(newVfxScale, newVfxScale, newVfxScale);
            }
        }
        
        /// <summary>
        /// The number of extra targets the bullet may pass through: 0 stops it at the first hit, 2
        /// at the third.
        /// </summary>
        [HideInInspector]
        [Range(0f, 100f)]
        public int piercing = 0;

        [SerializeField] 
        private KnockbackData knockbackData = new KnockbackData();
        /// <summary>
        /// Read from the player's stats on each access, so these values scale live. Example:
        /// multiplier 1.5 and base duration 0.2 give a knockback duration of 0.3.
        /// </summary>
        private float KnockbackMultiplier => Player.Player.player.StatContainer.GetStatValueOneNotZero(StatName.KnockbackMultiplier);
        protected float KnockbackDuration => KnockbackMultiplier * knockbackData.duration;
        protected float KnockbackVelocity => KnockbackMultiplier * knockbackData.velocity;
        [SerializeField] 
        private bool hasKnockback;
        [SerializeField] 
        private bool usesPlayerKnockBackMultiplier;
        
        [SerializeField]
        private CircleAreaTargetFinder areaTargetFinder;
        
        [SerializeField] 
        private Transform scalableProjectileVfx;
        [SerializeField] 
        protected float projectileVfxRangeMultiplier = 1.4285715f;
        
        private List<EffectInvoker> targetMemory = new List<EffectInvoker>();
        /// <summary>
        /// Queries the finder anew on every access and leaves out targets already hit.
        /// </summary>
        protected List<EffectInvoker> CurrentTargets => areaTargetFinder.FindTargets().Where(x => !targetMemory.Contains(x)).ToList();

        public BulletMover bulletMover;
        public object sender;

        protected virtual void OnValidate()
        {
            areaTargetFinder = GetComponent<CircleAreaTargetFinder>();
            bulletMover = GetComponent<BulletMover>();
        }

        protected virtual void Update()
        {
            ApplyEffectsToAllTargets();
            
            // Effects are applied before the obstacle test, so a target next to a wall is still
            // hit in the frame the bullet stops.
            if (CheckForObstacles())
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears memory so a reactivated bullet starts with no remembered targets.
        /// </summary>
        private void OnDisable()
        {
            targetMemory.Clear();
        }

        private void ApplyEffectsToAllTargets()
        {
            // The target list is fixed before the loop, so the activeSelf check is what stops
            // further hits once the bullet has deactivated.
            foreach (var target in CurrentTargets)
            {
                if (!gameObject.activeSelf)
                    break;

                AddEffectsToTarget(target);
                targetMemory.Add(target);

                // Deactivating here runs OnDisable at once, which clears the memory; the VFX for
                // this last target still spawns.
                if (piercing < targetMemory.Count) 
                    gameObject.SetActive(false);

                SpawnHitVfx(target.transform.position);
            }
        }

        protected void AddEffectsToTarget(EffectInvoker target)
        {
            AddCriticalDamageEffectToTarget(target, damage);
            AddKnockbackEffectToTarget(target);
            AddModifierEffectsToTarget(target);
        }

        protected void AddCriticalDamageEffectToTarget(EffectInvoker target, float damage)
        {
            var criticalDamageData = new CriticalDamageEffect(damage, criticalChance, criticalMultiplier, 
                true, transform.position); 
            target.AddEffect(criticalDamageData);
        }

        protected void AddKnockbackEffectToTarget(EffectInvoker target)
        {
            if (!hasKnockback)
                return;
            
            var direction = GetKnockbackDirection(target.transform.position);
            target.AddEffect(new KnockbackEffect(KnockbackDuration, KnockbackVelocity, direction));
        }

        protected void AddModifierEffectsToTarget(EffectInvoker target)
        {
            if (statModifiers.Count == 0) 
                return;
            
            // Modifier time is the knockback duration plus effectDuration reduced by the target's
            // resistance. Example: 0.3 + 2 × (1 − 0.25) = 1.8 seconds.
            var duration = KnockbackDuration + effectDuration * (1 - GetTargetEffectResistance(target));
            target.RefreshOrAddDurationalModifierEffect(new DurationalModifierEffect(statModifiers, duration, sender));
        }

        protected float GetTargetEffectResistance(EffectInvoker target)
        {
            // Targets without a Pawn component count as having no resistance.
            var ourTarget = target.GetComponent<Pawn>();

            return ourTarget == null ? .0f : ourTarget.AppliedEffectResistance;
        }

        protected virtual Vector3 GetKnockbackDirection(Vector3 targetPosition)
        {
            return bulletMover.transform.forward;
        }
        
        private void SpawnHitVfx(Vector3 targetPosition)
        {
            // The VFX sits one unit from the target toward the bullet and faces the bullet.
            var position = transform.position;
            var hitVfxRotation = Quaternion.LookRotation(position - targetPosition, Vector3.up);
            var adjustedTargetPosition = targetPosition + (position - targetPosition).normalized;

            SpawnHitVfx(adjustedTargetPosition, hitVfxRotation);
        }

        protected virtual void SpawnHitVfx(Vector3 adjustedTargetPosition, Quaternion hitVfxRotation)
        {
            switch (bulletType)
            {
                case BulletType.Gun:
                    Spawning.VfxMessageBus.InvokeSpawnGunHit(adjustedTargetPosition, hitVfxRotation);
                    break;
                
                case BulletType.Laser:
                    Spawning.VfxMessageBus.InvokeSpawnLaserHit(adjustedTargetPosition, hitVfxRotation);
                    break;
                
                case BulletType.Photon:
                    Spawning.VfxMessageBus.InvokeSpawnPhotonBlasterHit(adjustedTargetPosition, hitVfxRotation);
                    break;
            }
        }

        private bool CheckForObstacles()
        {
            // Uses the finder's current radius, so a larger AreaOfEffect also stops the bullet
            // farther from walls; trigger colliders are ignored.
            return Physics.CheckSphere(transform.position, areaTargetFinder.range, (int)LayerMaskProvider.ObstacleLayerMask, QueryTriggerInteraction.Ignore);
        }

        public void SetPlayerHostility(bool value)
        {
            areaTargetFinder.SetPlayerHostility(value);
        }
    }
}
