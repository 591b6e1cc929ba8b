/*
 * Base for weapon behaviours. It combines the weapon's own stats with the player's stats into
 * damage, critical and range values, and answers distance and range questions about enemies.
 * InjectDependencies must run before any stat property is read, because weaponStats starts unset.
 * The weapon deactivates itself when the game is lost.
 */
using UnityEngine;
using Core;
using Pawn.Effects.Abilities;
using Core.Messaging;

namespace Pawn.Weapons
{
    public class WeaponCombat : MonoBehaviour
    {
        
        [SerializeField]
        protected AudioClip attackClip;
        [SerializeField]
        protected Audio.AudioEvent attackAudio;

        protected WeaponAbility ability;

        protected StatContainer weaponStats;

        protected static StatContainer PlayerStats => Player.Player.player.StatContainer;

        /// <summary>
        /// Weapon damage scaled by the player's DamageMultiplier, read through
        /// GetStatValueOneNotZero.
        /// </summary>
        protected virtual float Damage => weaponStats.GetStatValue(Stats.StatName.Damage) * 
                                 PlayerStats.GetStatValueOneNotZero(Stats.StatName.DamageMultiplier);

        protected virtual float CriticalChance => PlayerStats.GetStatValue(Stats.StatName.CriticalChance);

        protected float CriticalMultiplier => PlayerStats.GetStatValueOneNotZero(Stats.StatName.CriticalMultiplier);

        protected float Range => weaponStats.GetStatValueOne(Stats.StatName.Range);

        private void Awake()
        {
            // Stays subscribed for the object's whole lifetime and is removed only in OnDestroy,
            // so a deactivated weapon still has the handler.
            MessageBus.GameOver += DisableWeapon;
        }
        
        private void OnDestroy()
        {
            MessageBus.GameOver -= DisableWeapon;
        }
        
        private void DisableWeapon(bool isWon)
        {
            // Only a loss hides the weapon; after a win it stays active.
            if (!isWon)
            {
                this.gameObject.SetActive(false);
            }
        }

        public void InjectDependencies(StatContainer stats, WeaponAbility ability)
        {
            this.weaponStats = stats;
            this.ability = ability;
        }

        protected float GetStatFromWeaponAndPlayerAdditive(Stats.StatName statName)
        {
            return weaponStats.GetStatValue(statName) + PlayerStats.GetStatValue(statName);
        }
        
        /// <summary>
        /// Distance is measured to the enemy's edge. At a distance of 10 with hit radius 1 and
        /// range 9.5, the result 9 is below 9.5, so the enemy is in range.
        /// </summary>
        protected bool IsEnemyInRange (Pawn enemy, Vector3 position)
            => DistanceToPosition(enemy, position) < Range;

        protected float DistanceToPosition(Pawn enemy, Vector3 position)
            => Vector3.Distance(enemy.transform.position, position) - enemy.getHitRadius;
        
        /// <summary>
        /// Subtracts the same radius twice, once for each body.
        /// </summary>
        protected float DistanceBetween(Vector3 position1, Vector3 position2, float getHitRadius)
            => Vector3.Distance(position1, position2) - getHitRadius - getHitRadius;

        protected void PlayAttackSound() => Audio.AudioMessageBus.InvokePlayAudioEvent(attackAudio);
    }
}
