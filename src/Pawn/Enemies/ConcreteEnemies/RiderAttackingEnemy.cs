/*
 * Rider enemy that charges past the player with a swipe, then circles back and charges again,
 * switching sides each time. Moving steers toward a point offset sideways from the player until
 * the target is within detect range. Attacking then charges that point and strikes once within the
 * weapon's damage range. It keeps moving at post-attack speeds until the combat is off cooldown
 * and idle, then returns to Moving. Each entry into Moving flips the side, which sets the swipe's
 * base angle and spin direction, the offset sign and the animation bool together.
 */
using System;
using Pawn.Enemies.Combat;
using UnityEngine;
using EnemyCombat = Pawn.Enemies.EnemyCombat;

namespace Pawn.Enemies.ConcreteEnemies
{
    public class RiderAttackingEnemy : AttackingEnemy
    {
        [Header("Charging")]
        [SerializeField] private float movementSpeedCharging = 4f;
        [SerializeField] private float rotationSpeedCharging = 100f;
        
        [Header("PostAttack")]
        [SerializeField] private float movementSpeedPostAttack = 3f;
        [SerializeField] private float rotationSpeedPostAttack = 50f;
        
        [Header("Moving")]
        [SerializeField] private float movementSpeedMoving = 2f;
        [SerializeField] private float rotationSpeedMoving = 75f;

        private Vector3 targetPosition;
        private bool hasAttacked;
        private bool targetLocked;
        private float attackPositionOffset = 2f;
        private AttackSide currentAttackSide;
        /// <summary>
        /// Filled in OnValidate by casting enemyCombat, so the combat component must be an
        /// EnemyCombatSwipe.
        /// </summary>
        [SerializeField, HideInInspector] private EnemyCombatSwipe enemyCombatSwipe;

        protected override bool UseStateAutoIdle => false;
        
        protected override void OnValidate()
        {
            base.OnValidate();

            enemyCombatSwipe = (EnemyCombatSwipe)enemyCombat;
        }

        protected override void EnterAttackingState()
        {
            enemyCombatSwipe.ShowTelegraph();
        }

        protected override void EnterMovingState()
        {
            // The default side is Left, so the first Moving entry selects Right.
            SetAttackSide(currentAttackSide == AttackSide.Right ? AttackSide.Left : AttackSide.Right);
        }

        protected override void UpdateState()
        {
            // Only knockback pauses this enemy; stun and freeze are not checked here.
            if (IsKnockedBack)
                return;
            
            switch (currentState)
            {
                case PawnState.Idle:
                    UpdateIdleState();
                    break;
                case PawnState.Attacking:
                    UpdateAttackingState();
                    break;
                case PawnState.Moving:
                    UpdateMovingState();
                    break;
                case PawnState.Dead:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        protected override void UpdateIdleState()
        {
            // Faces the player on the horizontal plane before the first move.
            movement.LookInto(Vector3.Scale(Player.Player.playerTransform.position - transform.position, new Vector3(1, 0, 1)));
            SetState(PawnState.Moving);
        }

        protected override void UpdateAttackingState()
        {
            // The aim point sits attackPositionOffset along the rider's own right axis from the
            // player.
            targetPosition = Player.Player.playerTransform.position + transform.right * attackPositionOffset;
            
            float speed = hasAttacked ? movementSpeedPostAttack : movementSpeedCharging;
            float rotSpeed = hasAttacked ? rotationSpeedPostAttack : rotationSpeedCharging;
            movement.RotateTowardsAndMove(targetPosition, rotSpeed, speed);

            if (!hasAttacked)
            {
                // The strike fires once per charge; hasAttacked blocks repeats until
                // ExitAttackingState clears it.
                if ((targetPosition - transform.position).magnitude < enemyCombat.CurrentWeapon.damageRange)
                {
                    SetAnimationTrigger("Strike");
                    enemyCombat.Attack();
                    
                    hasAttacked = true;
                }
            }
            else if (!enemyCombat.IsOnCooldown && !enemyCombat.IsAttacking)
            {
                targetLocked = false;
                SetState(PawnState.Moving);
            }
        }
        
        protected override void UpdateMovingState()
        {
            targetPosition = Player.Player.playerTransform.position + transform.right * attackPositionOffset;

            if (enemyCombat.CheckTargetDetectRange())
            {
                targetLocked = true;
                SetState(PawnState.Attacking);
                return;
            }

            if (isFollowingPlayer && !targetLocked)
                movement.RotateTowardsAndMove(targetPosition, rotationSpeedMoving, movementSpeedMoving);
        }

        protected override void ExitAttackingState()
        {
            hasAttacked = false;
            base.ExitAttackingState();
        }

        private void SetAttackSide(AttackSide side)
        {
            currentAttackSide = side;

            // Example: Right gives xAxis −1, so baseAngle 90, a negative rotation speed and an
            // offset of +2. Left gives −90, a positive speed and −2.
            var xAxis = currentAttackSide == AttackSide.Right ? -1 : 1;

            enemyCombatSwipe.baseAngle = 90f * xAxis * -1;
            enemyCombatSwipe.attackRotationSpeed = Mathf.Abs(enemyCombatSwipe.attackRotationSpeed) * xAxis;
            attackPositionOffset = -Mathf.Abs(attackPositionOffset) * xAxis;

            SetAnimationBool("AttackRight", currentAttackSide == AttackSide.Right);
        }
        
        private enum AttackSide
        {
            Left, Right
        }
    }
}
