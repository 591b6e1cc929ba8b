/*
 * Asset holding the base stat values and resource start values for a pawn type. ApplyConfig clears
 * both target tables, fills the stats, then fills the resources through ApplyResourceConfig.
 * Called on its own, ApplyResourceConfig only adds to whatever the table already holds. The stats
 * built here get no owner, unlike those built in Pawn.ApplyConfig.
 */
using System;
using Pawn.Stats;
using TeppichsTools.Data;
using UnityEngine;
using Random = System.Random;

namespace Pawn
{
    [CreateAssetMenu(menuName = "Pellevia/Stats/StatConfig")]
    public class StatResourceConfig : ScriptableObject
    {
        [SerializeField] public StatConfigDictionary stats = new ();
        [SerializeField] public ResourceConfigDictionary resources = new ();

        public void ApplyConfig(StatDictionary statDictionary, ResourceDictionary resourceDictionary)
        {
            statDictionary.Clear();
            resourceDictionary.Clear();
            
            foreach (var kvp in stats)
            {
                statDictionary.Add(kvp.Key, new CharacterStat(kvp.Key, kvp.Value));
            }

            ApplyResourceConfig(resourceDictionary);
        }
        
        public void ApplyResourceConfig(ResourceDictionary resourceDictionary)
        {
            foreach (var kvp in resources)
            {
                resourceDictionary.Add(kvp.Key, new Resource(kvp.Key, kvp.Value, kvp.Key.GetStatNameFromResourceName()));
            }
        }
    }
}
