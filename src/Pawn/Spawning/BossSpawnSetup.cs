using System.Collections.Generic;
using Pawn.Enemies;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Spawning
{
    /// <summary>
    /// One Boss Spawner Setup for each game mode. Makes sure that the correct setup is used depending on the game mode.
    /// Exists so that not every game mode needs its own boss spawner class.
    ///
    /// This part amends the BossSpawner for main missions and side missions.
    /// </summary>
    [System.Serializable]
    public class BossSpawnerMainSetup
    {
        /// <summary>
        /// Both pools are picked from uniformly at random. An empty pool makes the spawn throw when
        /// it indexes the list.
        /// </summary>
        [SerializeField] public List<AttackingEnemy> minibossPrefabPool = new List<AttackingEnemy>();
        [SerializeField] public List<AttackingEnemy> endbossPrefabPool = new List<AttackingEnemy>();

        /// <summary>
        /// Elite mode swaps in these pools as a whole, and the non-elite lists are then ignored.
        /// </summary>
        [Space(5)]
        [SerializeField] public List<AttackingEnemy> minibossPrefabPoolEliteMode = new List<AttackingEnemy>();
        [SerializeField] public List<AttackingEnemy> endbossPrefabPoolEliteMode = new List<AttackingEnemy>();

        [Space(5)]
        [SerializeField] public List<ModifierDictionary> minibossModifiers = new List<ModifierDictionary>();
        [SerializeField] public ModifierDictionary endbossModifiers = new ModifierDictionary();


        [Space(5)]
        [SerializeField] public List<int> customXpAmounts = new List<int>();
    }

    /// <summary>
    /// One Boss Spawner Setup for each game mode. Makes sure that the correct setup is used depending on the game mode.
    /// Exists so that not every game mode needs its own boss spawner class.
    ///
    /// This part amends the BossSpawner for all special game modes (horde mode, endless mode, etc.).
    /// </summary>
    [System.Serializable]
    public class BossSpawnerHordeModeSetup
    {
        /// <summary>
        /// Used only for minibosses spawned after horde half time. Elite mode selects the second
        /// list.
        /// </summary>
        [SerializeField] public List<AttackingEnemy> minibossPrefabPoolSecondHalf = new List<AttackingEnemy>();
        [SerializeField] public List<AttackingEnemy> minibossPrefabPoolSecondHalfEliteMode = new List<AttackingEnemy>();

        [Space(5)]
        [SerializeField] public ModifierDictionary endbossModifiersHordeMode = new ModifierDictionary();
    }
}
