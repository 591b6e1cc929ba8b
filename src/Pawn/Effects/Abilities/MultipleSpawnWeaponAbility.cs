/*
 * Weapon ability that spawns several copies of its weapon prefab, spaced evenly on a circle under
 * a spawned rotator, instead of a single weapon. Init creates the rotator and subscribes to player
 * stat changes. Each level-up, augmentation, or change to the player's projectile count,
 * projectile speed multiplier or area multiplier destroys all copies and rebuilds them from the
 * current stats. The copy count, circle radius and rotator speed each combine the weapon's own
 * stats with PlayerStats.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create MultipleSpawnWeaponAbility", fileName = "MultipleSpawnWeaponAbility")]
    public class MultipleSpawnWeaponAbility : WeaponAbility
    {
        [Header("Multiple")]
        [SerializeField] private WeaponRotator weaponRotatorPrefab;
        
        /// <summary>
        /// Speed and area multiply the weapon value by the player multiplier, whereas
        /// ProjectileAmount adds the two raw counts.
        /// </summary>
        protected float ProjectileSpeed => weaponStats.GetStatValueOneNotZero(StatName.ProjectileSpeed) * PlayerStats.GetStatValueOneNotZero(StatName.ProjectileSpeedMultiplier);
        protected float AreaOfEffect => weaponStats.GetStatValueOneNotZero(StatName.AreaOfEffect) * PlayerStats.GetStatValueOneNotZero(StatName.AreaOfEffectMultiplier);
        /// <summary>
        /// The sum is truncated toward zero by the int cast; for example, 2 + 1.5 gives 3.
        /// </summary>
        protected int ProjectileAmount => (int) (weaponStats.GetStatValue(StatName.Projectiles) + PlayerStats.GetStatValue(StatName.Projectiles));
        
        private Transform weaponParent;
        private List<WeaponCombat> weapons = new List<WeaponCombat>();
        private WeaponRotator rotator;
        
        /// <summary>
        /// Clears the list when the asset is enabled, without destroying any weapon objects.
        /// </summary>
        private void OnEnable()
        {
            weapons.Clear();
        }

        /// <summary>
        /// Unsubscribes only if the player still exists.
        /// </summary>
        private void OnDisable()
        {
            if(Player.Player.player)
                Player.Player.player.OnStatValueChanged -= ReactToPlayerStatChange;
        }

        protected override void Init(EffectInvoker effectInvoker, WeaponCombat newWeapon)
        {
            prefabUsed = newWeapon;
            statResourceConfig.ApplyConfig(weaponStats.stats, resources);

            // The rotator, not WeaponParent, becomes the parent of every copy, so the copies
            // follow its transform.
            rotator = Instantiate(weaponRotatorPrefab, WeaponParent.Transform);
            weaponParent = rotator.transform;
            
            // This override never instantiates a single weapon, so the inherited weapon field is
            // not set here.
            Player.Player.player.OnStatValueChanged += ReactToPlayerStatChange;
        }

        public override void LevelUp(EffectInvoker effectInvoker)
        {
            base.LevelUp(effectInvoker);
            RefreshWeapons();
        }

        public override void Augment(EffectInvoker effectInvoker, int augmentationIndex)
        {
            base.Augment(effectInvoker, augmentationIndex);
            RefreshWeapons();
        }

        private void RefreshWeapons()
        {
            int projectileAmount = ProjectileAmount;

            // The list is copied with ToList before destroying. Entries that compare equal to
            // null, such as already destroyed objects, are skipped.
            foreach (WeaponCombat oldWeapon in weapons.Where(o => o != null).ToList()) Destroy(oldWeapon.gameObject);
            weapons.Clear();

            for (int i = 0; i < projectileAmount; i++)
            {
                var spawnedWeapon = Instantiate(prefabUsed, weaponParent);
                spawnedWeapon.InjectDependencies(weaponStats, this);
                weapons.Add(spawnedWeapon);
                
                // Copy i sits at angle i*360/n around the up axis, at distance AreaOfEffect. With
                // 4 copies and an area of 2, they sit at 0, 90, 180 and 270 degrees, 2 units out.
                // With a count of 0 or less, the loop does not run, so nothing is divided.
                spawnedWeapon.transform.localPosition = Quaternion.AngleAxis(i * 360f / projectileAmount, Vector3.up) * Vector3.forward * AreaOfEffect;
                
                float hitBoxScaling = weaponStats.GetStatValue(StatName.Hitbox);
                // The prefab must have a first child. Its scale is twice the Hitbox stat on every
                // axis, so Hitbox 1.5 gives a scale of 3.
                spawnedWeapon.transform.GetChild(0).transform.localScale = new Vector3(hitBoxScaling, hitBoxScaling, hitBoxScaling) * 2f;
            }

            // The speed is set after the rebuild, even when no copies were spawned.
            rotator.Speed = ProjectileSpeed;
        }
        
        private void ReactToPlayerStatChange(StatName statName, float value)
        {
            // Other stat names are ignored, and each handled change rebuilds all copies.
            switch (statName)
            {
                case StatName.Projectiles:
                case StatName.ProjectileSpeedMultiplier:
                case StatName.AreaOfEffectMultiplier:
                    RefreshWeapons();
                    break;
            }
        }
    }
}
