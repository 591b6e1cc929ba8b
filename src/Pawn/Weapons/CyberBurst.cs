/*
 * Expanding damage ring. Initialize places the ring on the player and resets it. Each frame the
 * radius grows by speed × deltaTime up to areaOfEffect, and every target that newly falls inside
 * is hit once with a critical-capable damage effect. At full size the object deactivates itself,
 * so Initialize must run again before reuse.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using UnityEngine;

namespace Pawn.Weapons
{
    public class CyberBurst : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        private CircleAreaTargetFinder circleAreaTargetFinder;

        public CyberBurstData burstData;

        private readonly List<EffectInvoker> targetMemory = new List<EffectInvoker>();
        private float radius;

        private void OnValidate()
        {
            circleAreaTargetFinder = GetComponent<CircleAreaTargetFinder>();
        }

        public void Initialize()
        {
            transform.position = Player.Player.playerTransform.position;
            targetMemory.Clear();
            radius = 0;
        }

        private void Update()
        {
            radius = Mathf.Min(radius + burstData.speed * Time.deltaTime, burstData.areaOfEffect);
            circleAreaTargetFinder.range = radius;

            // ToList materializes the difference before the loop adds to targetMemory, which
            // Except reads lazily. targetMemory keeps a target from being hit again as the ring
            // grows past it.
            foreach (EffectInvoker target in circleAreaTargetFinder.FindTargets().Except(targetMemory).ToList())
            {
                targetMemory.Add(target);
                target.AddEffect(new CriticalDamageEffect(burstData.baseDamage, burstData.criticalChance,
                    burstData.criticalMultiplier, true, transform.position));
            }

            // This check comes after the hit pass, so the frame that reaches full radius still
            // damages targets at the edge.
            if (radius >= burstData.areaOfEffect)
                gameObject.SetActive(false);
        }
    }
}
