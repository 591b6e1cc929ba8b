/*
 * Defines one stat modifier as an amount, a kind and an optional source tag, plus a serializable
 * dictionary type that maps stats to modifiers.
 */
using System;
using UnityEngine;

namespace Pawn.Stats
{
    [Serializable]
    public class ModifierDictionary: TeppichsTools.Data.UnitySerializedDictionary<StatName, Modifier> { }
    
    [Serializable]
    public class Modifier
    {
        [SerializeField] public ModifierType type;
        [SerializeField] public float value;
        [SerializeField] public object source;

        public Modifier(float value, ModifierType type, object source)
        {
            this.value = value;
            this.type = type;
            this.source = source;
        }
        
        public Modifier(float value, ModifierType type) : this(value, type, null) { }

        /// <summary>
        /// The copy gets the same source reference, so RemoveAllModifiersFromSource removes it
        /// along with the original.
        /// </summary>
        public Modifier CreateDuplicate()
        {
            return new Modifier(value, type, source);
        }
    }
}
