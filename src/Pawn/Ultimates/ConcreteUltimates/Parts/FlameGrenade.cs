/*
 * Drives a placed flame grenade. SetData positions it, sizes its damage circle and visual from the
 * area range, and starts a routine. The routine waits out the delay and deals one explosion hit to
 * every target in the circle. It then deals flame hits on a repeating interval until the full
 * duration ends, and finally hides the object.
 */
using System.Collections;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using System.Linq;
using UnityEngine;
using Audio;
using TeppichsTools.Time;

namespace Pawn.Ultimates.ConcreteUltimates.Parts
{
    public class FlameGrenade : MonoBehaviour
    {
        [SerializeField, HideInInspector] private CircleAreaTargetFinder circleAreaTargetFinder;
        [SerializeField] private Transform flameGrenadeVfx;
        
        [SerializeField] private AudioClip impactSfx;
        [SerializeField] private AudioEvent impactAudio;
        
        private void OnValidate()
        {
            // Cached in the editor so SetData can use it at runtime; the component must sit on the
            // same GameObject.
            circleAreaTargetFinder = GetComponent<CircleAreaTargetFinder>();
        }

        public void SetData(FlameGrenadeData data)
        {
            transform.position = data.location;
            circleAreaTargetFinder.range = data.areaRange;
            
            // Visual scale is a tenth of the range, so a range of 20 gives a scale of 2 on each
            // axis.
            var grenadeVfxScale = data.areaRange * .1f;
            flameGrenadeVfx.localScale = new Vector3(grenadeVfxScale, grenadeVfxScale, grenadeVfxScale);
            
            StartCoroutine(GrenadeRoutine(data));
        }

        private IEnumerator GrenadeRoutine(FlameGrenadeData data)
        {
            flameGrenadeVfx.gameObject.SetActive(false);
            yield return new WaitForSeconds(data.initialDelay);
            
            flameGrenadeVfx.gameObject.SetActive(true);
            AudioMessageBus.InvokePlayAudioEvent(impactAudio);
            DamageArea(true, data);

            var ticker = new Ticker(data.completeDuration);
            var repeatTicker = new RepeatTicker(data.flameInterval);

            while (!ticker.Tick(Time.deltaTime))
            {
                if (repeatTicker.Tick(Time.deltaTime))
                {
                    DamageArea(false, data);
                }
                yield return null;
            }

            flameGrenadeVfx.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        private void DamageArea(bool isExplosion, FlameGrenadeData data)
        {
            // Targets are copied into a list first, so enumeration finishes before any effect is
            // applied.
            var targets = circleAreaTargetFinder.FindTargets().ToList();

            foreach (var effectReceiver in targets)
            {
                // Damage is truncated to int, so 12.7 deals 12.
                effectReceiver.AddEffect(new DamageEffect((int)(isExplosion ? data.explosionDamage : data.flameDamage)));
            }
        }
    }
}
