/*
 * Drives a beam that is clipped each frame at the first obstacle ahead. It hits every target in
 * its rectangle that it has not hit recently with a critical damage effect, and keeps its visuals
 * matched to its length and width. Three coroutines do the timing: one wipes the hit memory, and
 * two throttle hit sounds and the beam-end spark; each is tracked by a field that is non-null
 * while it runs. InjectData configures the beam and schedules it to deactivate, and OnDisable
 * resets memory and all timers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Audio;
using Core;
using Core.Creation;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Spawning;
using TeppichsTools.Creation;
using UnityEngine;
using UnityEngine.VFX;

namespace Pawn.Effects.Senders.Users
{
    public class LaserRectangleShape : MonoBehaviour 
    {
        public float damage = 1f;
        public float criticalChance;
        public float criticalMultiplier = 1f;
        [SerializeField] private AudioClip hitClip;
        [SerializeField] private AudioEvent hitAudio;
        [SerializeField] private TurnOffAfterTime hitVfxPrefab;
        [SerializeField] private Transform beamEnd;
        [SerializeField, Range(0.1f, 3f)] private float forgetDelay = 1.5f;
        [SerializeField, Range(0.01f, 3f)] private float soundCooldown = 0.2f;
        [SerializeField, Range(0.01f, 3f)] private float vfxCooldown = 0.2f;
        private float areaOfEffect = 1f;
        /// <summary>
        /// Setting this updates the target finder width and the VFX width together; for example,
        /// with vfxWidthMultiplier 0.4, a value of 2 sets Width to 0.8. Both
        /// rectangularTargetFinder and laserVfx must be assigned before it is set.
        /// </summary>
        public float AreaOfEffect
        {
            get => areaOfEffect;
            set
            {
                areaOfEffect = value;
                rectangularTargetFinder.width = value;
                laserVfx.SetFloat("Width", value * vfxWidthMultiplier);
            }
        }
        [SerializeField] private float vfxWidthMultiplier = 0.4f;
        [SerializeField] private float vfxLengthMultiplier = 0.1f;
        public float range = 15f;
        [SerializeField] private VisualEffect laserVfx;
        [SerializeField, HideInInspector] private RectangularTargetFinder rectangularTargetFinder;

        private bool IsForgetting => forgetRoutine != null;
        private bool IsVfxCooldown => vfxCooldownRoutine != null;
        private bool IsSoundCooldown => soundCooldownRoutine != null;
        
        /// <summary>
        /// Holds the invokers already hit in the current memory window; the list is wiped as a
        /// whole, not per target.
        /// </summary>
        private readonly List<EffectInvoker> targetMemory = new();

        private void OnValidate()
        {
            rectangularTargetFinder = GetComponent<RectangularTargetFinder>();
        }

        private void Update()
        {
            // Beam length is range unless the obstacle raycast hits first. Example: range 15 with
            // a wall at 6 gives 6, so Length becomes 0.6 with the default multiplier 0.1. The beam
            // end sits one unit above that point.
            var distance = range;
            if (Physics.Raycast(transform.position, transform.forward, out var hitInfo, range, (int) LayerMaskProvider.ObstacleLayerMask))
                distance = hitInfo.distance;
            rectangularTargetFinder.length = distance;
            beamEnd.transform.position = transform.position + distance * transform.forward + Vector3.up;
            laserVfx.SetFloat("Length", distance * vfxLengthMultiplier);
            // While the VFX timer is idle, a spark spawns at the beam end and the timer restarts,
            // so the end spark repeats about every vfxCooldown seconds.
            if(!IsVfxCooldown) 
                StartVfxCooldown();
            // Except also removes duplicates, and ToList fixes the set before targetMemory changes
            // inside the loop.
            var currentTargets = rectangularTargetFinder.FindTargets()
                .Except(targetMemory)
                .ToList();
            
            foreach (var effectInvoker in currentTargets)
            {
                targetMemory.Add(effectInvoker);
                effectInvoker.AddEffect(new CriticalDamageEffect(damage, criticalChance, criticalMultiplier, true, transform.position));
                
                SpawnLaserHitVfx(effectInvoker.transform.position + Vector3.up, transform.rotation);
                                        
                // The forget timer starts on the first new hit and clears all memory after
                // forgetDelay, so a target still in the beam is hit again, by default every 1.5
                // seconds.
                if(!IsForgetting)
                    StartForgetting();

                // Plays hitAudio at most once per soundCooldown, even when several targets are hit
                // in one frame.
                if (!IsSoundCooldown)
                    StartSoundCooldown();
            }
        }

        private void OnDisable()
        {
            // StopAllCoroutines cancels the timers without running their final lines, so the
            // fields are nulled here; otherwise the Is* checks would stay true after re-enabling.
            targetMemory.Clear();
            StopAllCoroutines();
            forgetRoutine = null;
            vfxCooldownRoutine = null;
            soundCooldownRoutine = null;
        }

        private void StartForgetting() => forgetRoutine = StartCoroutine(Forget());
        private void StartSoundCooldown()
        {
            AudioMessageBus.InvokePlayAudioEvent(hitAudio);
            soundCooldownRoutine = StartCoroutine(SoundCooldown());
        }

        private void StartVfxCooldown()
        {
            SpawnLaserHitVfx(beamEnd.transform.position, transform.rotation);
            vfxCooldownRoutine = StartCoroutine(VfxCooldown());
        }

        private IEnumerator Forget()
        {
            yield return new WaitForSeconds(forgetDelay);
            targetMemory.Clear();
            forgetRoutine = null;
        }
        private IEnumerator SoundCooldown()
        {
            yield return new WaitForSeconds(soundCooldown);
            soundCooldownRoutine = null;
        }

        private IEnumerator VfxCooldown()
        {
            yield return new WaitForSeconds(vfxCooldown);
            vfxCooldownRoutine = null;
        }

        private void SpawnLaserHitVfx(Vector3 position, Quaternion rotation)
        {
            var vfx = PrefabObjectPoolProvider<TurnOffAfterTime>.Instance
                .Next(hitVfxPrefab);
            vfx.transform.position = position;
            vfx.transform.rotation = rotation;
        }
        

        private Coroutine forgetRoutine;
        private Coroutine vfxCooldownRoutine;
        private Coroutine soundCooldownRoutine;

        /// <summary>
        /// This method must run while the object is active, because it starts a coroutine. The
        /// length set here lasts only until the next Update recomputes it from the raycast.
        /// </summary>
        public void InjectData(LaserRectangleShapeData data)
        {
            StartTurningOff(data.duration);
            range = data.range;
            damage = data.damage;
            criticalChance = data.criticalChance;
            criticalMultiplier = data.criticalMultiplier;
            AreaOfEffect = data.areaOfEffect;
            rectangularTargetFinder.length = range;
        }
        /// <summary>
        /// The deactivation coroutine is not stored, so only the StopAllCoroutines call in
        /// OnDisable cancels it.
        /// </summary>
        private void StartTurningOff(float delay)
        {
            StartCoroutine(LimitedDurationRoutine());
            laserVfx.SetFloat("Duration", delay);

            IEnumerator LimitedDurationRoutine()
            {
                yield return new WaitForSeconds(delay);
                gameObject.SetActive(false);
            }
        }
    }
}
