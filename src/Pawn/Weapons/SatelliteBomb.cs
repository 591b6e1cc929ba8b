/*
 * Delayed area bomb. DropBomb stores the data, moves to bombData.position, sets the finder range
 * and activates the object. After duration seconds it damages every target the finder returns,
 * then deactivates.
 */
using System.Collections;
using System.Linq;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using UnityEngine;

namespace Pawn.Weapons
{
    public class SatelliteBomb : MonoBehaviour
    {
        [SerializeField]
        protected CircleAreaTargetFinder circleAreaTargetFinder;

        protected SatelliteBombData bombData;

        public void DropBomb(SatelliteBombData bombData)
        {
            this.bombData = bombData;
            transform.position = bombData.position;
            // The finder range is set to twice areaOfEffect, so 3 becomes 6.
            circleAreaTargetFinder.range = bombData.areaOfEffect * 2f;
            gameObject.SetActive(true);

            // This call must follow SetActive(true), because Unity cannot start a coroutine on an
            // inactive object.
            StartCoroutine(DetonateDelayed());

            IEnumerator DetonateDelayed()
            {
                yield return new WaitForSeconds(bombData.duration);
                DoAreaDamage();
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Virtual so subclasses can replace the blast. The bombData field is set in DropBomb, so
        /// this method relies on that call having happened first.
        /// </summary>
        protected virtual void DoAreaDamage()
        {
            foreach (EffectInvoker target in circleAreaTargetFinder.FindTargets().ToList())
            {
                target.AddEffect(new CriticalDamageEffect(bombData.baseDamage, bombData.criticalChance, bombData.criticalMultiplier));
            }
        }
    }
}
