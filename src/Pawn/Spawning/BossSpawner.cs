/*
 * Spawns minibosses and the final boss when the gameplay message bus asks for them, picking a
 * random prefab from a pool chosen by elite mode and, for minibosses, by whether horde half time
 * has passed. The serialized setups or the two Inject methods decide which pools and modifiers are
 * read, so injection has to happen before the first spawn event. Each spawn waits one frame in a
 * coroutine, then places the boss near the player through the spawn point provider. It passes
 * night mode modifiers, per-index modifiers and an XP amount to the boss, and announces the final
 * boss on the boss bus. With debug on, spawn points and points that ended half a unit or more away
 * are kept and drawn as gizmos.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using Core.Messaging;
using Pawn.Enemies;
using Pawn.Player;
using Pawn.Spawning.Components;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Spawning
{
    public class BossSpawner : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Contains the settings of the boss spawner for main missions and side missions.
        /// </summary>
        [SerializeField] public BossSpawnerMainSetup mainSetup = new BossSpawnerMainSetup();

        /// <summary>
        /// Contains the settings of the boss spawner for horde mode.
        /// </summary>
        [SerializeField] public BossSpawnerHordeModeSetup hordeModeSetup = new BossSpawnerHordeModeSetup();

        /// <summary>
        /// Used for real boss placement and also sampled many times per gizmo redraw.
        /// </summary>
        [SerializeField] private SpawnPointProvider spawnPointProvider = new SpawnPointProvider();

        [SerializeField] private AudioClip endBossSpawnClip;
        /// <summary>
        /// Played from SpawnFinalBoss right after the spawn coroutine is started.
        /// </summary>
        [SerializeField] private AudioEvent endBossSpawnAudio;

        /// <summary>
        /// Empty until InjectDataForGamemodes replaces it; the same object is handed to every boss
        /// spawned.
        /// </summary>
        private ModifierDictionary nightModeModifiers = new ModifierDictionary();
        /// <summary>
        /// Counts minibosses spawned so far and picks their entry in minibossModifiers and
        /// customXpAmounts. Those lists need at least as many entries as minibosses requested, or
        /// indexing throws inside the coroutine. The final boss never advances it.
        /// </summary>
        private int currentBossIndex;
        /// <summary>
        /// Both flags stay false, selecting the normal pools and modifiers, unless
        /// InjectDataForGamemodes sets them.
        /// </summary>
        private bool eliteMode;
        private bool hordeMode;

        [Header("Debug")]
        [SerializeField] private bool debug;

        /// <summary>
        /// Debug history: every boss spawn point in order, plus a map from an index in that list to
        /// where the boss actually ended up when it landed off target.
        /// </summary>
        private List<Vector3> usedSpawnPoints = new List<Vector3>();
        private Dictionary<int, Vector3> crookedSpawnPoints = new Dictionary<int, Vector3>();
        #endregion

        #region Properties - settings
        /// <summary>
        /// Outside horde mode this is the only miniboss pool, because the first-half pool is what a
        /// false afterHordeHalfTime selects.
        /// </summary>
        private List<AttackingEnemy> MinibossPrefabPoolFirstHalf
        {
            get
            {
                if (!this.eliteMode)
                {
                    return this.mainSetup.minibossPrefabPool;
                }
                else
                {
                    return this.mainSetup.minibossPrefabPoolEliteMode;
                }
            }
        }

        /// <summary>
        /// Read from the horde setup; only the elite flag chooses between its two lists.
        /// </summary>
        private List<AttackingEnemy> MinibossPrefabPoolSecondHalf
        {
            get
            {
                if (!this.eliteMode)
                {
                    return this.hordeModeSetup.minibossPrefabPoolSecondHalf;
                }
                else
                {
                    return this.hordeModeSetup.minibossPrefabPoolSecondHalfEliteMode;
                }
            }
        }

        /// <summary>
        /// Depends on elite mode only; horde mode doesn't change which end boss prefabs are
        /// eligible.
        /// </summary>
        private List<AttackingEnemy> EndbossPrefabPool
        {
            get
            {
                if (!this.eliteMode)
                {
                    return this.mainSetup.endbossPrefabPool;
                }
                else
                {
                    return this.mainSetup.endbossPrefabPoolEliteMode;
                }
            }
        }

        /// <summary>
        /// Unlike the pools, this depends on horde mode only and ignores elite mode.
        /// </summary>
        private ModifierDictionary EndbossModifiers
        {
            get
            {
                if (!this.hordeMode)
                {
                    return this.mainSetup.endbossModifiers;
                }
                else
                {
                    return this.hordeModeSetup.endbossModifiersHordeMode;
                }
            }
        }
        #endregion

        #region Event Hooks
        /// <summary>
        /// Subscriptions live only while the component is enabled, so a disabled spawner ignores
        /// spawn requests.
        /// </summary>
        private void OnEnable()
        {
            GameplayMessageBus.OnSpawnMiniboss += this.SpawnMiniBoss;
            GameplayMessageBus.OnSpawnFinalBoss += this.SpawnFinalBoss;
        }

        private void OnDisable()
        {
            GameplayMessageBus.OnSpawnMiniboss -= this.SpawnMiniBoss;
            GameplayMessageBus.OnSpawnFinalBoss -= this.SpawnFinalBoss;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Only called once at the start of the scene by the corresponding main event class.
        /// </summary>
        public void InjectDataForSideMission(BossSpawnerMainSetup setup)
        {
            // Replaces the whole main setup object; hordeModeSetup keeps its serialized values.
            this.mainSetup = setup;
        }

        /// <summary>
        /// Only called once at the start of the scene by the GamemodeManager.
        /// </summary>
        public void InjectDataForGamemodes(ModifierDictionary nightModeModifiers, bool hordeMode, bool eliteMode)
        {
            // Stores the caller's dictionary itself, so later changes the caller makes to it are
            // seen here too.
            this.nightModeModifiers = nightModeModifiers;
            this.hordeMode = hordeMode;
            this.eliteMode = eliteMode;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Random.Range with ints excludes the upper bound, so a pool of 3 yields index 0, 1 or 2;
        /// an empty pool gives index 0 and the lookup throws.
        /// </summary>
        private void SpawnMiniBoss(bool afterHordeHalfTime)
        {
            List<AttackingEnemy> poolToUse = afterHordeHalfTime
                ? this.MinibossPrefabPoolSecondHalf
                : this.MinibossPrefabPoolFirstHalf;

            this.SpawnBoss(
                poolToUse[Random.Range(0, poolToUse.Count)],
                this.currentBossIndex);

            // Incremented after scheduling; the coroutine already holds its own modifierNumber, so
            // this doesn't shift the pending spawn.
            this.currentBossIndex++;
        }

        /// <summary>
        /// The final boss uses modifier number 0, so it reads customXpAmounts[0] and gets 0 as its
        /// number, but its modifiers come from EndbossModifiers.
        /// </summary>
        private void SpawnFinalBoss()
        {
            List<AttackingEnemy> endbossPool = this.EndbossPrefabPool;

            this.SpawnBoss(
                endbossPool[Random.Range(0, endbossPool.Count)],
                0,
                true);

            // Plays at once, one frame before the end boss itself appears.
            AudioMessageBus.InvokePlayAudioEvent(this.endBossSpawnAudio);
        }

        private void SpawnBoss(AttackingEnemy boss, int modifierNumber, bool isEndBoss = false)
        {
            // The local coroutine captures boss, modifierNumber and isEndBoss from this call, so
            // overlapping spawns don't mix their values.
            this.StartCoroutine(SpawnRoutine());

            IEnumerator SpawnRoutine()
            {
                // Defers the spawn to the next frame; the player position below is read after this
                // wait.
                yield return null;

                Vector3 currentPlayerPosition = Player.Player.playerTransform.position;
                Vector3 spawnPoint = this.spawnPointProvider.GetSpawnPointAroundPosition(currentPlayerPosition);

                // Example: the third miniboss (index 2) uses minibossModifiers[2] and
                // customXpAmounts[2]; the end boss never reads minibossModifiers.
                ModifierDictionary modifiers = isEndBoss
                    ? this.EndbossModifiers
                    : this.mainSetup.minibossModifiers[modifierNumber];

                int customXpAmount = this.mainSetup.customXpAmounts[modifierNumber];

                // Bosses are freshly instantiated, not taken from the enemy object pool.
                AttackingEnemy enemy = Instantiate(boss);
                // The end boss goes through this miniboss injection too, with its own modifiers.
                enemy.InjectDependenciesForMiniboss(this.nightModeModifiers, modifiers, customXpAmount, modifierNumber);
                enemy.SetNavMeshPosition(spawnPoint);

                // Only the end boss is announced; minibosses raise no arrival message here.
                if (isEndBoss)
                {
                    BossMessageBus.InvokeBossArrival(enemy);
                }

                if (this.debug)
                {
                    this.usedSpawnPoints.Add(spawnPoint);
                    // If the nav mesh placement moved the boss 0.5 units or more from the
                    // requested point, its real position is stored under that spawn's index. The
                    // key is always the newest index, so Add never meets a duplicate.
                    if (Vector3.Distance(enemy.transform.position, spawnPoint) >= 0.5f)
                    {
                        this.crookedSpawnPoints.Add(this.usedSpawnPoints.Count - 1, enemy.transform.position);
                    }
                }
            }
        }
        #endregion

        #region Gizmos
        /// <summary>
        /// Each redraw samples 128 new points around the player: red when closer than SpawnRange,
        /// cyan otherwise. Past boss spawns are green, or yellow when off target, and each
        /// off-target result is a red sphere linked by a line to its requested point.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (this.debug)
            {
                Vector3 playerPosition = Player.Player.playerTransform.position;

                Vector3[] positions = new Vector3[128];
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = this.spawnPointProvider.GetSpawnPointAroundPosition(Player.Player.playerTransform.position);
                    Gizmos.color = Vector3.Distance(positions[i], playerPosition) < this.spawnPointProvider.SpawnRange
                        ? Color.red
                        : Color.cyan;

                    Gizmos.DrawSphere(positions[i], 0.5f);
                }

                for (int i = 0; i < this.usedSpawnPoints.Count; i++)
                {
                    Gizmos.color = this.crookedSpawnPoints.ContainsKey(i)
                        ? Color.yellow
                        : Color.green;

                    Gizmos.DrawSphere(this.usedSpawnPoints[i], 0.5f);
                }

                foreach (KeyValuePair<int, Vector3> pair in this.crookedSpawnPoints)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(pair.Value, 0.5f);
                    Gizmos.DrawLine(this.usedSpawnPoints[pair.Key], pair.Value);
                }
            }
        }
        #endregion
    }
}
