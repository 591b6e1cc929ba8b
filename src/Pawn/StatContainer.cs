/*
 * Serializable table of a pawn's stats keyed by stat name. Its lookups differ only in what a
 * missing stat yields: GetStat indexes directly with no fallback, GetStatNullable returns null,
 * GetStatValue gives 0 and GetStatValueOne gives 1. ApplyConfig adds to the existing entries
 * without clearing them, and RemoveAllModifiers strips the modifiers from every stat.
 */
using System;
using Ai;
using Core.GameState;
using Pawn.Stats;
using UnityEngine;

namespace Pawn
{
    [Serializable]
    public class StatContainer
    {
        [Tooltip("Set values in config, not here.")]
        public StatDictionary stats = new();

        public bool TryGetStat(StatName statName, out CharacterStat stat)
        {
            return stats.TryGetValue(statName, out stat);
        }
        
        public CharacterStat GetStat(StatName statName)
        {
            return stats[statName];
        } 
        
        public CharacterStat GetStatNullable(StatName statName)
        {
            return !TryGetStat(statName, out CharacterStat stat) ? null : stat;
        }

        public float GetStatValue(StatName statName)
        {
            return !TryGetStat(statName, out CharacterStat stat) ? 0 : stat.Value;
        }
        
        public float GetStatValueOne(StatName statName)
        {
            return !TryGetStat(statName, out CharacterStat stat) ? 1 : stat.Value;
        }
        
        public float GetStatValueOneNotZero(StatName statName)
        {
            float value = GetStatValueOne(statName);
            // A stored 0 also reads as 1; for example, a hit chance set to 0 behaves like 1, so
            // zero cannot mean never hit.
            return value == 0 ? 1 : value;
        }
        
        public void ApplyConfig(StatResourceConfig config)
        {
            foreach (var kvp in config.stats)
            {
                stats.Add(kvp.Key, new CharacterStat(kvp.Key, kvp.Value));
            }
        }

        public void RemoveAllModifiers()
        {
            foreach (CharacterStat stat in stats.Values)
            {
                stat.RemoveAllModifiers();
            }
        }
    }
}
