/*
 * Soldier enemy that shows its swipe telegraph and locks turning as it enters Attacking. It
 * unlocks turning on exit. The combat component must be an EnemyCombatSwipe for the cast in
 * OnValidate.
 */
using Pawn.Enemies.Combat;
using UnityEngine;

namespace Pawn.Enemies.ConcreteEnemies
{
    public class SoldierAttackingEnemy : AttackingEnemy
    {
        [SerializeField] private EnemyCombatSwipe enemyCombatSwipe;

        protected override bool UseStateAutoIdle => false;
        
        protected override void OnValidate()
        {
            base.OnValidate();

            enemyCombatSwipe = (EnemyCombatSwipe)enemyCombat;
        }
        
        protected override void EnterAttackingState()
        {
            enemyCombatSwipe.ShowTelegraph();
            isTurningBlocked = true;

            base.EnterAttackingState();
        }

        protected override void ExitAttackingState()
        {
            isTurningBlocked = false;
        }
    }
}
