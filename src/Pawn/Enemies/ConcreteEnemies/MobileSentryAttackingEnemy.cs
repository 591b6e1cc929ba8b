/*
 * Attacking enemy that waits firstAttackCooldown seconds after entering Attacking before the base
 * attack entry runs. Its attacking updates are skipped during that wait.
 */
using System.Collections;
using UnityEngine;

namespace Pawn.Enemies.ConcreteEnemies
{
    public class MobileSentryAttackingEnemy : AttackingEnemy
    {
        [Range(0, 10)]
        [SerializeField]
        private float firstAttackCooldown = 1f;

        private bool isOnFirstAttackCooldown;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            StopAllCoroutines();
            // Clears the flag along with the stopped coroutine, so a reused instance does not stay
            // stuck in the wait.
            isOnFirstAttackCooldown = false;
        }
        
        protected override void EnterAttackingState()
        {
            StartCoroutine(FirstAttackCooldown());
        }

        protected override void UpdateAttackingState()
        {
            if (isOnFirstAttackCooldown)
                return;

            base.UpdateAttackingState();
        }

        private IEnumerator FirstAttackCooldown()
        {
            isOnFirstAttackCooldown = true;
            yield return new WaitForSeconds(firstAttackCooldown);
            base.EnterAttackingState();
            isOnFirstAttackCooldown = false;
        }
    }
}
