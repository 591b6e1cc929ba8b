/*
 * Berserker boss whose special attack marks a pooled rectangular area on the player and hits
 * everything inside it when the payload lands. The area is placed at attack start, so the payload
 * and end steps depend on the vfxInstance chosen there.
 */
using Core.Creation;
using Pawn.Effects.ConcreteEffects;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Stats;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatBossBerserker : EnemyCombatBoss
    {
        [SerializeField] private BerserkerVfxController vfxPrefab;

        private BerserkerVfxController vfxInstance;

        protected override void AtSpecialAttackStart()
        {
            base.AtSpecialAttackStart();

            ShowTelegraph(transform.position, Player.Player.playerTransform.position,
                specialAttackWeaponData.baseAttackSpeedMultiplier);
            // The "Ability" bool stays on until AtSpecialAttackEnd clears it.
            AnimationSetter.SetAnimationBool(animator, "Ability", true);
        }

        protected override void DeliverSpecialAttackPayload()
        {
            vfxInstance.PlayVfx();

            base.DeliverSpecialAttackPayload();
        }

        protected override void DoSpecialDamage()
        {
            // Targets are read from the rectangle at payload time, so only entities still inside
            // it then are hit.
            foreach (var entity in vfxInstance.rectangularTargetFinder.FindTargets())
            {
                entity.AddEffect(new CriticalDamageEffect(statContainer.GetStatValueOne(StatName.SpecialDamage)));
            }
        }

        protected override void AtSpecialAttackEnd()
        {
            AnimationSetter.SetAnimationBool(animator, "Ability", false);
            vfxInstance.ResetAnimation();
        }

        #region SpecialAttack

        private void ShowTelegraph(Vector3 berserkerPosition, Vector3 playerPosition, float speed)
        {
            vfxInstance = Singleton<PrefabObjectPoolProvider<BerserkerVfxController>>.Instance.Next(vfxPrefab);
            // Shifts the rectangle past the player, away from the boss, by a quarter of its
            // length. For example, with the boss at (0,0,0), the player at (0,0,10) and length 8,
            // it is centred at (0,0,12).
            vfxInstance.transform.position = playerPosition -
                                             (.25f * vfxInstance.rectangularTargetFinder.length *
                                                (berserkerPosition - playerPosition).normalized);
            // Points the rectangle along the boss-to-player line.
            vfxInstance.transform.rotation = Quaternion.LookRotation(playerPosition - berserkerPosition, Vector3.up);
        }

        #endregion
    }
}
