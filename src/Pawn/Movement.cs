/*
 * Moves a pawn through its NavMeshAgent, either along a ground-plane input direction or forward
 * while steering toward a target. Speed is the movement speed stat times its multiplier, unless a
 * nonzero speed is passed in. It also faces directions, toggles the agent and warps it to a
 * position.
 */
using TeppichsTools;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

namespace Pawn
{
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(Pawn))]
    public class Movement : MonoBehaviour
    {
        [SerializeField, HideInInspector] private NavMeshAgent agent;
        [SerializeField, HideInInspector] private Pawn pawn;

        private float MovementSpeed =>
            pawn.StatContainer.GetStatValueOne(Stats.StatName.MovementSpeed) *
            pawn.StatContainer.GetStatValueOne(Stats.StatName.MovementSpeedMultiplier);

        private Vector3 velocity;
        public Vector3 Velocity => velocity;

        private void OnValidate()
        {
            agent = GetComponent<NavMeshAgent>();
            pawn = GetComponent<Pawn>();
        }

        public void Move(Vector2 direction, float moveSpeed = 0, bool rotate = true)
        {
            Vector3 inputDirection = new Vector3(direction.x, 0, direction.y).normalized;
            // Zero means use the stat speed, so an explicit speed of 0 falls back to the stat.
            float finalMoveSpeed = moveSpeed != 0 ? moveSpeed : MovementSpeed;
            // Velocity is recorded even when the agent is inactive and no movement happens.
            velocity = inputDirection * finalMoveSpeed;
            if (agent.isActiveAndEnabled)
            {
                agent.Move(Velocity * Time.deltaTime);
            }

            // LookRotation needs a nonzero direction, so zero input keeps the current facing.
            if (rotate && inputDirection != Vector3.zero)
                LookInto(inputDirection);
        }

        public void RotateTowardsAndMove(Vector3 target, float rotationSpeed, float moveSpeed = 0)
        {
            if (agent.isActiveAndEnabled)
            {
                Vector3 deltaMove = transform.forward * Time.deltaTime;
                float finalMoveSpeed = moveSpeed == 0 ? MovementSpeed : moveSpeed;
                agent.Move(deltaMove * finalMoveSpeed);
            }

            // The y of the cross product sets the turn direction and scales with the sine of the
            // angle. Facing +Z with the target at +X gives +1, a clockwise turn toward it, which
            // shrinks to 0 as the pawn lines up.
            float rotationAngle = Vector3.Cross((transform.position - target).normalized, transform.forward).y * rotationSpeed *
                                  Time.deltaTime;
            transform.Rotate(transform.up, rotationAngle);
        }

        public void LookInto(Vector3 direction)
        {
            transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public void EnableNavMeshAgent(bool enable = true)
        {
            agent.enabled = enable;
        }

        public virtual void SetNavMeshPosition(Vector3 position)
        {
            agent.Warp(position);
        }
    }
}
