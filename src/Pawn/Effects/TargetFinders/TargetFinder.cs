/*
 * Base component for anything that picks which EffectInvokers an effect reaches. Subclasses decide
 * how.
 */
using System.Collections.Generic;
using Pawn.Effects;
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.TargetFinders
{
    public abstract class TargetFinder : MonoBehaviour
    {
        public abstract IEnumerable<EffectInvoker> FindTargets();
    }
}
