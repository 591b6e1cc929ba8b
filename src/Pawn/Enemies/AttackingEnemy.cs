using UnityEngine;

namespace Pawn.Enemies
{
    /// <summary>
    /// Enemy that drives its EnemyCombat through an Idle, Moving and Attacking state machine and
    /// faces the player each update unless turning is blocked.
    /// </summary>
    public class AttackingEnemy : Enemy
    {
        [SerializeField] [HideInInspector] protected EnemyCombat enemyCombat;

        /// <summary>
        /// Combat scripts set this during dashes and laser attacks to lock facing.
        /// </summary>
        public bool isTurningBlocked = false;

        // status effects that prevent updating state and reacting to the player
        protected virtual bool IsAffectedByUpdateBlockingEffect => IsKnockedBack || IsStunned || IsFrozen;

        // UNITY MESSAGES

        /// <summary>
        /// Initializes critical references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (enemyCombat == null)
            {
                Debug.LogWarning("Enemy " + name + " does not have an enemy combat script attached! AI will not work!");
                // Without a combat script no dependencies are injected. Update then skips all
                // state updates.
                return;
            }

            enemyCombat.InjectDependencies(this, animator, movement);
        }

        /// <summary>
        /// Calls state machine update.
        /// </summary>
        private void Update()
        {
            if (enemyCombat == null)
                return;

            UpdateState();
        }

        #region unity editor messages

        /// <summary>
        /// Finds important references when updating the script in the editor.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            enemyCombat = GetComponent<EnemyCombat>();
        }

        #endregion

        // STATE MACHINE

        protected override void EnterAttackingState()
        {
            enemyCombat.Attack();
        }

        /// <summary>
        /// Evaluates damage distance and transitions state.
        /// </summary>
        protected override void UpdateState()
        {
            // Blocking effects also stop facing the player, because the turn happens after this
            // check.
            if (IsAffectedByUpdateBlockingEffect)
                return;

            if (!isTurningBlocked)
                movement.LookInto(Vector3.Scale(Player.Player.playerTransform.position - transform.position, new Vector3(1, 0, 1)));

            switch (currentState)
            {
                case PawnState.Idle:
                {
                    UpdateIdleState();
                    break;
                }
                case PawnState.Attacking:
                {
                    UpdateAttackingState();
                    break;
                }
                case PawnState.Moving:
                {
                    UpdateMovingState();
                    break;
                }
                case PawnState.Dead:
                {
                    UpdateDeadState();
                    break;
                }
                default:
                {
                    // Any new PawnState needs a case here, or this throws every frame.
                    throw new System.NotImplementedException();
                }
            }
        }

        protected virtual void UpdateIdleState()
        {
            // when player is no longer detected, go back to moving to player
            if (!enemyCombat.CheckTargetDetectRange())
            {
                SetState(PawnState.Moving);
            }

            // when player is detected and attack off cooldown, attack player
            else if (!enemyCombat.IsOnCooldown)
            {
                SetState(PawnState.Attacking);
            }
        }

        protected virtual void UpdateAttackingState()
        {
            // wait until attack has finished playing
            if (!enemyCombat.IsAttacking)
            {
                // player is still in damage range, attack again
                if (enemyCombat.CheckTargetDamageRange())
                {
                    // check cooldown first to prevent attack-spamming right after the damage delay
                    if (!enemyCombat.IsOnCooldown)
                    {
                        // Attacks again without calling SetState, so the state stays Attacking.
                        enemyCombat.Attack();
                    }
                    else
                    {
                        SetState(PawnState.Idle);
                    }
                }

                else
                {
                    SetState(PawnState.Moving);
                }
            }
        }

        protected virtual void UpdateMovingState()
        {
            // don't advance if player detected
            if (enemyCombat.CheckTargetDetectRange())
            {
                if (enemyCombat.IsOnCooldown)
                {
                    SetState(PawnState.Idle);
                }
                else
                {
                    SetState(PawnState.Attacking);
                }
            }

            // advance to player otherwise if enemy has movement
            else if (isFollowingPlayer && !IsMovementBlocked)
            {
                movement.Move(
                    Core.Math.VectorHelper.GetDirectionXY(transform.position, Player.Player.playerTransform.position), 0f,
                    true);
            }
        }

        /// <summary>
        /// The dead state does nothing per frame.
        /// </summary>
        protected virtual void UpdateDeadState()
        {
        }

        protected override void ExitAttackingState()
        {
            enemyCombat.StopAttack();
        }
    }
}
