/*
 * Combat base for enemies, with a serialized WeaponData as the current weapon and the enemy's stat
 * container for stats. Range checks always target the player, who must exist, be within range
 * measured to the edge of the player's hit radius, and have no obstacle on the line between them.
 */
using System.Linq.Expressions;
using Pawn.Effects;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Enemies
{
    public abstract class EnemyCombat : PawnCombat
    {
        [SerializeField] protected WeaponData weaponData = new WeaponData();
        [SerializeField, HideInInspector] protected AttackingEnemy attackingEnemy;
        
        public override WeaponData CurrentWeapon => weaponData;
        protected StatContainer EnemyStats => attackingEnemy.StatContainer;

        protected virtual void OnValidate()
        {
            attackingEnemy = GetComponent<AttackingEnemy>();
        }

        protected virtual void OnDisable()
        {
            ResetRoutines();
        }

        /// <summary>
        /// Passes the enemy's stats to the base injection, then stores the enemy, replacing the
        /// reference found in OnValidate.
        /// </summary>
        public void InjectDependencies(AttackingEnemy enemy, Animator anim, Movement move)
        {
            InjectDependencies(enemy.StatContainer, anim, move);
            attackingEnemy = enemy;
        }

        public bool CheckTargetDetectRange() => CheckTarget(CurrentWeapon.detectRange);

        public bool CheckTargetDamageRange() => CheckTarget(CurrentWeapon.damageRange);

        /// <summary>
        /// Assigns target as a side effect, even when a later check fails.
        /// </summary>
        protected virtual bool CheckTarget(float range) =>
            (target = Player.Player.player) != null &&
            Player.Player.playerTransform != null &&
            CheckRange(range) &&
            CheckLineOfSight();

        /// <summary>
        /// Example: a player 5 units away with hit radius 1 counts as within range 4.5, since 5 - 1
        /// = 4.
        /// </summary>
        protected bool CheckRange(float range) => Vector3.Distance(
                                                      transform.position,
                                                      Player.Player.playerTransform.position) -
                                                  Player.Player.player.getHitRadius < range;

        private bool CheckLineOfSight() =>
            !Physics.Linecast(
                transform.position,
                Player.Player.playerTransform.position,
                Core.LayerMaskProvider.ObstacleLayerMask);
    }
}
