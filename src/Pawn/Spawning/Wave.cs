/*
 * Groups three serialized settings for one wave, so Unity can save and edit them inline within an
 * owning object.
 */
using System;
using UnityEngine;

namespace Pawn.Spawning
{
    [Serializable]
    public struct Wave
    {
        [SerializeField] public WaveDictionary waveDictionary;
        [SerializeField] public Stats.ModifierDictionary modifiers;
        [SerializeField] public WaveExtraXpDropRates dropRates;
    }
}
