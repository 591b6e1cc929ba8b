/*
 * Helpers that drive a pawn Animator through cached parameter hashes, turning a pawn state and
 * weapon mode into one active state bool plus a melee value. Every helper skips work on a null
 * animator, and only SetAnimation logs a warning.
 */
using System;
using UnityEngine;

namespace Pawn
{
    internal static class AnimationSetter
    {
        private static readonly int s_idle = Animator.StringToHash("Idle");
        private static readonly int s_attacking = Animator.StringToHash("Attacking");
        private static readonly int s_moving = Animator.StringToHash("Moving");
        private static readonly int s_dead = Animator.StringToHash("Dead");
        private static readonly int s_melee = Animator.StringToHash("Melee");
        private static readonly int s_attackSpeed = Animator.StringToHash("AttackSpeed");

        internal static void SetAnimation(Animator animator, Pawn.PawnState state, PawnCombat.WeaponMode weaponMode)
        {
            // Maps each state to its hashed bool; an unlisted value throws, but only after the
            // null check below has passed.
            int StateToParameter(Pawn.PawnState e) => e switch
            {
                Pawn.PawnState.Idle => s_idle,
                Pawn.PawnState.Attacking => s_attacking,
                Pawn.PawnState.Moving => s_moving,
                Pawn.PawnState.Dead => s_dead,
                _ => throw new ArgumentOutOfRangeException(nameof(state), e, null)
            };
            
            if (animator == null)
            {
                Debug.LogWarning("No animator found for this pawn!");
                return;
            }

            // All four state bools are cleared first, so exactly one is true when the method
            // returns.
            animator.SetBool(s_idle, false);
            animator.SetBool(s_attacking, false);
            animator.SetBool(s_moving, false);
            animator.SetBool(s_dead, false);
            // A float rather than a bool: 1 for melee, 0 otherwise.
            animator.SetFloat(s_melee, weaponMode == PawnCombat.WeaponMode.Melee ? 1 : 0);
            animator.SetBool(StateToParameter(state), true);
        }

        internal static void SetAttackSpeed(Animator animator, float attackSpeed)
        {
            if (animator == null)
                return;
            animator.SetFloat(s_attackSpeed, attackSpeed);
        }

        /// <summary>
        /// Unlike the setters above, this one and the next take the parameter name as a string.
        /// </summary>
        internal static void SetAnimationBool(Animator animator, string parameter, bool value)
        {
            if (animator == null)
                return;
            animator.SetBool(parameter, value);
        }

        internal static void SetAnimationTrigger(Animator animator, string param)
        {
            if (animator == null)
                return;
            animator.SetTrigger(param);
        }
    }
}
