/*
 * Defines an editor-created asset for one playable agent: localized name, class and passive texts,
 * a sprite, a prefab, starting abilities and a stat configuration, plus an id and an unlock cost.
 */
using System;
using System.Collections.Generic;
using Pawn.Effects.Abilities;
using UnityEngine;
using UnityEngine.Localization;

namespace Pawn.Agents
{
    [CreateAssetMenu(menuName = "Pellevia/Stats/Agent", fileName = "Agent_")]
    public class Agent : ScriptableObject
    {
        [SerializeField] public LocalizedString agentName;
        [SerializeField] public LocalizedString className;
        [SerializeField] public LocalizedString passiveString;
        [SerializeField] public Sprite sprite;
        
        [Space]
        [SerializeField] public int id;
        [SerializeField] public GameObject prefab;
        [SerializeField] public List<Ability> startAbilities = new List<Ability>();
        [SerializeField] public StatResourceConfig statResourceConfig;

        [Space] [SerializeField] public int unlockCost = 100;
        [SerializeField] public bool editorOnly;
        /// <summary>
        /// This field is not serialized, so the asset never stores it. AgentHolder fills it from
        /// player preferences on load and sets it on unlock.
        /// </summary>
        [NonSerialized] public bool isUnlocked;
    }
}
