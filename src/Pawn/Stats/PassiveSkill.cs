/*
 * A designer-made asset describing one upgradable passive skill: the stat it affects, its gain per
 * level, its level cap and its cost curve. A static event lets other code announce that a skill
 * was selected.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace Pawn.Stats
{
    [CreateAssetMenu(menuName = "Pellevia/Stats/" + nameof(PassiveSkill), fileName = "PassiveSkill_", order = 0)]
    public class PassiveSkill : ScriptableObject
    {
        public static event Action<PassiveSkill> OnSelectPassiveSkill;
        public static void InvokeSelectPassiveSkill(PassiveSkill skill)
        {
            OnSelectPassiveSkill?.Invoke(skill);
        }

        [FormerlySerializedAs("inGameName1")]
        [SerializeField] public LocalizedString inGameName;
        [FormerlySerializedAs("description1")]
        [SerializeField] public LocalizedString description;
        
        [SerializeField] public Sprite sprite;
        [SerializeField] public StatName affectedStat;
        [SerializeField] public float effectPerLevel;
        [SerializeField, Min(1)] public int maxLevel;
        /// <summary>
        /// Not saved with the asset; PassiveSkillHolder fills these from player preferences at
        /// runtime.
        /// </summary>
        [NonSerialized] public int currentLevel;
        [NonSerialized] public bool isUnlocked = true;
        
        [SerializeField, Min(1)] private int initialCost;
        [SerializeField, Min(1)] private float costMultiplierPerLevel;

        /// <summary>
        /// Cost grows geometrically and is truncated: initialCost 100, multiplier 1.5 and level 3
        /// give 100 × 3.375 = 337.
        /// </summary>
        public int CostForNextLevel => (int)(initialCost * Mathf.Pow(costMultiplierPerLevel, currentLevel));
        public bool IsMaxLevel => currentLevel == maxLevel;
    }
}
