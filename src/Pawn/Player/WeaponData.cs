/*
 * Serializable attack timing and range settings, where the speed-adjusted duration and delay
 * divide the animation times by the attack speed multiplier.
 */
using System;
using UnityEngine;

namespace Pawn.Player{
    [Serializable]
    public class WeaponData {
        public  float SpeedAdjustedDuration => attackAnimationDuration*AttackSpeedDivisor;
        public  float SpeedAdjustedDelay    => attackAnimationDelay   *AttackSpeedDivisor;

        /// <summary>
        /// A multiplier of 2 gives a divisor of 0.5, so the default 1 s duration becomes 0.5 s and
        /// the 0.3 s delay 0.15 s; a multiplier of exactly 0 falls back to a divisor of 1.
        /// </summary>
        private float AttackSpeedDivisor =>
            baseAttackSpeedMultiplier==0 
                ? 1 : 
                1/baseAttackSpeedMultiplier;


        [SerializeField, Header("Animation Durations"), Range(0.01f, 10f),
         Tooltip("Set this to the length of the attack animation.\n Only change this when the animation changes.")]
        private float attackAnimationDuration = 1f;

        [SerializeField, Range(0.01f, 10f),
         Tooltip("Set this to the actuation point of the attack animation. If you change this, tell Alex to adjust the animation.")]
        private float attackAnimationDelay = 0.3f;

            [Header("Configurable Values"),
         Range(0.01f, 2), Tooltip("Change this to change attack speed.")]
        public float baseAttackSpeedMultiplier = 1;

        [Tooltip("How long after actuation point until the next attack can start?"), Min(0.01f)]
        public float attackCooldown = 1;


        [Range(0.01f, 200)]
        public float detectRange = 1;
        [Range(0.01f, 200)]
        public float damageRange = 2;
    }
}
