/*
 * Turret variant whose overrides only forward to the base class, so it keeps
 * MobileSentryAttackingEnemy's delayed first attack and its state handling unchanged.
 */
using UnityEngine;

namespace Pawn.Enemies.ConcreteEnemies
{
    public class TurretAttackingEnemy : MobileSentryAttackingEnemy
    {
        protected override void EnterAttackingState()
        {
            base.EnterAttackingState();
        }

        protected override void EnterMovingState()
        {
            base.EnterMovingState();
        }

        protected override void ExitAttackingState()
        {
            base.ExitAttackingState();
        }

        protected override void ExitMovingState()
        {
            base.ExitMovingState();
        }
    }
}
