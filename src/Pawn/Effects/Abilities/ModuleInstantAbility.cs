/*
 * Module ability whose level-up, after the base step, hands each configured instant effect to the
 * effect invoker.
 */
using System;
using System.Collections.Generic;
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create BoosterInstantAbility", fileName = "BoosterInstantAbility")]
    public class ModuleInstantAbility : ModuleAbility
    {
        [Header("Instant Effects")]
        [SerializeReference] public List<InstantEffect> instantEffects = new List<InstantEffect>();

        public override void LevelUp(EffectInvoker effectInvoker)
        {
            base.LevelUp(effectInvoker);
            foreach (InstantEffect e in instantEffects)
            {
                effectInvoker.AddEffect(e);
            }
        }
    }
}
