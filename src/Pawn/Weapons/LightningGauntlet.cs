/*
 * One lightning strike. Initialize moves the object to the source, draws a line from source to
 * target, and applies a critical-capable damage effect to the target. It then deactivates the
 * object after activeDuration seconds.
 */
using System.Collections;
using Pawn.Effects.ConcreteEffects;
using Pawn.Enemies;
using UnityEngine;

namespace Pawn.Weapons
{
    public class LightningGauntlet : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        private LineRenderer lineRenderer;

        public LightningGauntletData lightningGauntletData;

        private void OnValidate()
        {
            lineRenderer = GetComponentInChildren<LineRenderer>();
        }

        public void Initialize(Enemy target)
        {
            Vector3 sourcePosition = lightningGauntletData.sourceTransform.position;
            transform.position = sourcePosition;

            // A missing LineRenderer only skips the visual; the damage still applies.
            if (lineRenderer != null)
            {
                lineRenderer.SetPosition(0, sourcePosition);
                // Both endpoints are set once, so the beam does not follow a target that moves
                // during activeDuration.
                lineRenderer.SetPosition(1, target.transform.position);
            }

            target.effectInvoker.AddEffect(new CriticalDamageEffect(lightningGauntletData.baseDamage,
                lightningGauntletData.criticalChance, lightningGauntletData.criticalMultiplier, true, sourcePosition));

            // The coroutine runs on this object, so deactivating the object early stops it.
            StartCoroutine(TurnOffAfterActiveDuration());
        }

        private IEnumerator TurnOffAfterActiveDuration()
        {
            yield return new WaitForSeconds(lightningGauntletData.activeDuration);
            gameObject.SetActive(false);
        }
    }
}
