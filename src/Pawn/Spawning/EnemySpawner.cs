/*
 * Keeps spawning pooled enemies around the player from wave data. The config is chosen by elite
 * mode and by whether the boss wave has started, and the wave entry by the wave index. Update
 * ticks three timers: a full wave timer, a subwave timer that spawns only on frames when no full
 * wave fired, and a timer that moves enemies beyond despawnRange to a point in front of the
 * player. Message bus events advance the wave index, grow the subwave size, switch to the boss
 * wave, spawn refills when enemies die and disable the spawner on game over. The first wave comes
 * one second after Start, and each wave stops early once maxEnemies are active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Communication;
using Core.Creation;
using Core.Messaging;
using Pawn.Communication;
using Pawn.Enemies;
using Pawn.Player;
using Pawn.Spawning.Components;
using Pawn.Stats;
using TeppichsTools.Creation;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Spawning
{
    /// <summary>
    /// Handles the spawning of enemies at certain intervals and safety.
    /// </summary>
    public class EnemySpawner : MonoBehaviour
    {
        /// <summary>
        /// Holds the four configs; CurrentConfig picks one of them, and InjectDataForSideMission
        /// can swap the whole object.
        /// </summary>
        [SerializeField] private EnemySpawnerSetup enemySpawnerSetup = new EnemySpawnerSetup();

        #region Spawn Cycle Settings
        /// <summary>
        /// The cap is checked against the live enemy collection before each single enemy, so a wave
        /// can be cut off partway; 0 stops all spawning.
        /// </summary>
        [Space(10)]
        [Header("Spawn Cycle")]

        [SerializeField] [Range(0, 10000)]
        [Tooltip("While this many enemies are active no new waves are spawned.")]
        private int maxEnemies = 10;

        /// <summary>
        /// Supplies both the points around the player for new enemies and the points in front of
        /// the player for teleported ones.
        /// </summary>
        [SerializeField] private SpawnPointProvider spawnPointProvider = new SpawnPointProvider();

        /// <summary>
        /// Read only in Awake to build the wave ticker, so changing it at runtime doesn't change
        /// the interval.
        /// </summary>
        [SerializeField] [Range(0.1f, 30f)]
        private float timeBetweenSpawns = 1f;

        /// <summary>
        /// Pause after each enemy inside one wave coroutine, which spreads a wave over several
        /// frames.
        /// </summary>
        [SerializeField] [Range(0.05f, 3f)]
        private float minDelayBetweenSpawns = 0.05f;

        /// <summary>
        /// Enemies farther than this are moved in front of the player, not removed.
        /// </summary>
        [SerializeField] [Range(10f, 100f)]
        private float despawnRange = 50f;

        /// <summary>
        /// Like the other intervals, copied into its ticker in Awake.
        /// </summary>
        [SerializeField] [Min(1)]
        private float teleportToFrontInterval = 5f;
        #endregion

        #region Sub Waves
        [Space(10)]
        [Header("Sub Waves")]
        [SerializeField] [Range(1, 20)]
        private float subWaveInterval = 10f;

        /// <summary>
        /// Copied into subWaveAmount on every OnEnable, so disabling and re-enabling drops any
        /// growth from IncreaseSubWaveAmount.
        /// </summary>
        [SerializeField] [Min(1)]
        private int subWaveStartAmount = 5;

        /// <summary>
        /// Added once per increase event with no bound; a negative value shrinks the subwaves.
        /// </summary>
        [SerializeField]
        private int subWaveIncreaseAmount = 5;
        #endregion

        private RepeatTicker waveRepeatTicker;
        private RepeatTicker teleportToFrontTicker;

        /// <summary>
        /// Enemies per subwave, passed to SpawnWave as specificAmount; a value of 0 or less makes
        /// SpawnWave spawn a full wave instead.
        /// </summary>
        private int subWaveAmount;

        private RepeatTicker subWaveRepeatTicker;

        /// <summary>
        /// Passed unchanged to every spawned enemy.
        /// </summary>
        ModifierDictionary nightModeModifiers = new ModifierDictionary();

        /// <summary>
        /// Raised by each next-wave event without a limit and used directly as an index into the
        /// config's waves, so it must stay below their count.
        /// </summary>
        private int currentWaveIndex;

        /// <summary>
        /// Set by the final boss event and never cleared here, so every later wave comes from the
        /// boss wave config.
        /// </summary>
        private bool isBossWave;
        private bool eliteMode;
        private bool hordeMode;
        /// <summary>
        /// 1 adds no extra enemies; 1.5 adds half as many again (see SpawnWave); values below 1
        /// give a negative extra.
        /// </summary>
        private float nightModeSpawnRateModifier = 1f;

        private SpawnerConfig SpawnerConfig
        {
            get
            {
                if (!this.eliteMode)
                {
                    return this.enemySpawnerSetup.spawnerConfig;
                }
                else
                {
                    return this.enemySpawnerSetup.spawnerConfigEliteMode;
                }
            }
        }

        private SpawnerConfig BossWaveSpawnerConfig
        {
            get
            {
                if (!this.eliteMode)
                {
                    return this.enemySpawnerSetup.spawnerConfigBossWave;
                }
                else
                {
                    return this.enemySpawnerSetup.spawnerConfigBossWaveEliteMode;
                }
            }
        }

        /// <summary>
        /// Example: elite mode during the boss wave reads spawnerConfigBossWaveEliteMode.
        /// </summary>
        private SpawnerConfig CurrentConfig
        {
            get
            {
                if (!this.isBossWave)
                {
                    return this.SpawnerConfig;
                }
                else
                {
                    return this.BossWaveSpawnerConfig;
                }
            }
        }

        /// <summary>
        /// The index is currentWaveIndex during normal enemy waves.
        /// If boss wave and horde mode, the index is 1.
        /// Else it is 0.
        /// </summary>
        private int WaveIndex
        {
            // In horde mode the boss wave config therefore needs at least two waves, since index 1
            // is read.
            get
            {
                if (!this.isBossWave)
                {
                    return this.currentWaveIndex;
                }

                if (!this.hordeMode)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// A missing config yields a new default Wave rather than a null.
        /// </summary>
        private Wave CurrentWaveData
        {
            get
            {
                if (this.CurrentConfig != null)
                {
                    return this.CurrentConfig.waves[this.WaveIndex];
                }

                return new Wave();
            }
        }

        #region Debug
        [Space(10)]
        [Header("Debug")]
        [SerializeField] private bool showInGameSpawnerGizmos = true;
        /// <summary>
        /// Number of candidate points sampled per gizmo draw for each kind of point.
        /// </summary>
        [SerializeField] [Range(1, 2048)] private int sampleSize = 128;
        [SerializeField] private bool drawSpawnRange = true;
        [SerializeField] private bool drawPossibleSpawnPoints = true;
        [SerializeField] private bool drawDespawnRange = true;
        [SerializeField] private bool drawPossibleWarpPoints = true;
        [SerializeField] private bool drawLines = true;
        [SerializeField] private bool drawSpheres = true;
        [SerializeField] private bool drawSpawnHistory = true;
        [SerializeField] private bool drawEnemyDespawnability = true;
        private List<Vector3> usedSpawnPoints = new List<Vector3>();
        private Dictionary<int, Vector3> crookedSpawnPoints = new Dictionary<int, Vector3>();
        #endregion
        /// <summary>
        /// Tickers are built here so they exist before the first Update ticks them.
        /// </summary>
        private void Awake()
        {
            this.waveRepeatTicker = new RepeatTicker(this.timeBetweenSpawns);
            this.teleportToFrontTicker = new RepeatTicker(this.teleportToFrontInterval);
            this.subWaveRepeatTicker = new RepeatTicker(this.subWaveInterval);
        }

        private void Start()
        {
            // The wave timers are already counting in Update during this one-second delay,
            // independently of it.
            this.StartCoroutine(this.DelayedSpawnFirstWave(1f));
        }

        /// <summary>
        /// Subscriptions match the unsubscriptions in OnDisable.
        /// </summary>
        private void OnEnable()
        {
            MessageBus.GameOver += this.StopSpawning;
            GameplayMessageBus.EnemyDeath += this.OnEnemyDeath;

            GameplayMessageBus.OnNextEnemyWave += this.IncreaseWaveIndex;
            GameplayMessageBus.OnIncreaseSubwaveAmount += this.IncreaseSubWaveAmount;

            GameplayMessageBus.OnSpawnFinalBoss += this.StartBossWave;

            // start wave size at initial value
            this.subWaveAmount = this.subWaveStartAmount;
        }

        /// <summary>
        /// All three tickers advance every frame, even when their result is not used.
        /// </summary>
        private void Update()
        {
            bool updateWaveTimer = this.waveRepeatTicker.Tick(Time.deltaTime);
            bool teleportOutOfFieldOfView = this.teleportToFrontTicker.Tick(Time.deltaTime);
            bool updateSubWaveTimer = this.subWaveRepeatTicker.Tick(Time.deltaTime);

            // Relocation runs before spawning, so enemies spawned this frame aren't considered for
            // it.
            if (teleportOutOfFieldOfView)
            {
                this.BringOutOfSightEnemiesToFront();
            }

            if (updateWaveTimer)
            {
                this.SpawnWave();
            }
            else if (updateSubWaveTimer)
            {
                this.SpawnWave(this.subWaveAmount);
            }
        }

        private void OnDisable()
        {
            MessageBus.GameOver -= this.StopSpawning;
            GameplayMessageBus.EnemyDeath -= this.OnEnemyDeath;

            GameplayMessageBus.OnNextEnemyWave -= this.IncreaseWaveIndex;
            GameplayMessageBus.OnIncreaseSubwaveAmount -= this.IncreaseSubWaveAmount;

            GameplayMessageBus.OnSpawnFinalBoss -= this.StartBossWave;
        }

        private void IncreaseWaveIndex()
        {
            this.currentWaveIndex++;
        }

        private void IncreaseSubWaveAmount()
        {
            this.subWaveAmount += this.subWaveIncreaseAmount;
        }

        private void StartBossWave()
        {
            this.isBossWave = true;
        }

        /// <summary>
        /// Might be used for side missions.
        /// </summary>
        public void InjectDataForSideMission(EnemySpawnerSetup setup, int subWaveStartAmount, int subWaveIncreaseAmount)
        {
            // Also resets the current subwave size at once, discarding any growth so far.
            this.enemySpawnerSetup = setup;

            this.subWaveStartAmount = subWaveStartAmount;
            this.subWaveAmount = subWaveStartAmount;
            this.subWaveIncreaseAmount = subWaveIncreaseAmount;
        }

        /// <summary>
        /// Only called once at the start of the scene by the GamemodeManager.
        /// </summary>
        public void InjectDataForGamemodes(ModifierDictionary nightModeModifiers, float nightModeSpawnRateModifier,
            bool hordeMode, bool eliteMode)
        {
            // Keeps the caller's dictionary itself, not a copy, like the boss spawner.
            this.nightModeModifiers = nightModeModifiers;
            this.nightModeSpawnRateModifier = nightModeSpawnRateModifier;
            this.hordeMode = hordeMode;
            this.eliteMode = eliteMode;
        }

        /// <summary>
        /// Starts the first wave, when all dependencies are injected.
        /// </summary>
        private IEnumerator DelayedSpawnFirstWave(float delay)
        {
            yield return new WaitForSeconds(delay);

            this.SpawnWave();
        }

        /// <summary>
        /// Spawns an enemy wave for every object in the current dictionary.
        /// </summary>
        private void SpawnWave(int specificAmount = 0)
        {
            // The wave is read once and captured, so its modifiers and drop rates stay fixed even
            // if the wave index changes while enemies are still spawning.
            Wave wave = this.CurrentWaveData;
            if (wave.waveDictionary == null)
            {
                return;
            }

            // Expands the dictionary into a flat list: {A: 3, B: 2} gives A, A, A, B, B.
            List<Enemy> waveEnemies = GetAllWaveEnemies();

            // Extras are based on the number of enemy types for a full wave, not the number of
            // enemies. Example: modifier 1.5 with {A: 3, B: 2} gives ceil(0.5 × 2) = 1 extra; for
            // a subwave of 4 it gives ceil(0.5 × 4) = 2.
            var extraSpawnAmount = Mathf.CeilToInt((this.nightModeSpawnRateModifier - 1) * (specificAmount > 0 ? specificAmount : wave.waveDictionary.Keys.Count));

            if (specificAmount > 0)
            {
                // A subwave draws from the shuffled full list, so it can't exceed the list size:
                // asking for 6 from A, A, A, B, B yields 5.
                waveEnemies = GetRandomEnemies(specificAmount + extraSpawnAmount).ToList();
            }
            else
            {
                // Full waves keep every listed enemy and add extra copies picked at random from
                // the same list; a negative extra adds nothing.
                waveEnemies.AddRange(GetRandomEnemies(extraSpawnAmount));
            }

            // Spawning runs over several frames, one enemy per minDelayBetweenSpawns.
            this.StartCoroutine(SpawnEnemies(waveEnemies));

            List<Enemy> GetAllWaveEnemies()
            {
                var allEnemies = new List<Enemy>();
                foreach (KeyValuePair<Enemy, int> pair in wave.waveDictionary)
                {
                    allEnemies.AddRange(ProcessEnemy(pair.Key, pair.Value));
                }

                return allEnemies;
            }

            IEnumerable<Enemy> GetRandomEnemies(int amount)
            {
                // Sorting by a new random value per item shuffles the list, then Take keeps the
                // first amount items, or none when amount is 0 or less.
                return waveEnemies.OrderBy(item => Random.value).Take(amount);
            }

            IEnumerator SpawnEnemies(List<Enemy> enemiesToSpawn)
            {
                foreach (Enemy enemy in enemiesToSpawn)
                {
                    // Counted again before each enemy, so enemies spawned earlier in this wave
                    // count toward the cap.
                    if (Collector<Enemy>.collection.Count >= this.maxEnemies)
                    {
                        break;
                    }

                    Vector3 currentPlayerPosition = Player.Player.playerTransform.position;
                    Vector3 spawnPoint = this.spawnPointProvider.GetSpawnPointAroundPosition(currentPlayerPosition);
                    // Unity's Vector3 equality is approximate; a point on the player skips that
                    // enemy without a retry, so the wave comes out smaller.
                    if (currentPlayerPosition == spawnPoint) // don't spawn an enemy ontop of the player
                    {
                        continue;
                    }

                    // Regular enemies come from the shared prefab pool, unlike bosses, which are
                    // instantiated.
                    Enemy spawnedEnemy = Singleton<PrefabObjectPoolProvider<Enemy>>.Instance.Next(enemy);
                    spawnedEnemy.InjectDependenciesForEnemy(this.nightModeModifiers, wave.modifiers, wave.dropRates);
                    spawnedEnemy.SetNavMeshPosition(spawnPoint);

                    if (this.showInGameSpawnerGizmos)
                    {
                        this.usedSpawnPoints.Add(spawnPoint);
                        // Same off-target check as the boss spawner: a result 0.5 units or more
                        // from the request is stored under its history index.
                        if (Vector3.Distance(spawnedEnemy.transform.position, spawnPoint) >= 0.5f)
                        {
                            this.crookedSpawnPoints.Add(this.usedSpawnPoints.Count - 1, spawnedEnemy.transform.position);
                        }
                    }

                    yield return new WaitForSeconds(this.minDelayBetweenSpawns);
                }
            }
        }

        /// <summary>
        /// Negative counts are treated as positive, so -3 gives three copies and 0 gives none;
        /// every entry is the same prefab reference.
        /// </summary>
        private IEnumerable<Enemy> ProcessEnemy(Enemy prefab, int amount)
        {
            amount = Mathf.Abs(amount);
            var enemyList = new List<Enemy>();
            for (int i = 0; i < amount; i++)
            {
                enemyList.Add(prefab);
            }

            return enemyList;
        }

        /// <summary>
        /// Each enemy beyond despawnRange gets its own freshly sampled front point; enemies within
        /// range are left where they are.
        /// </summary>
        private void BringOutOfSightEnemiesToFront()
        {
            Vector3 currentPlayerPosition = Player.Player.playerTransform.position;

            foreach (Enemy enemy in Collector<Enemy>.collection)
            {
                float distance = Vector3.Distance(enemy.Transform.position, currentPlayerPosition);
                if (distance <= this.despawnRange)
                {
                    continue;
                }

                Vector3 frontSpawnPoint = this.spawnPointProvider.GetSpawnPointInFrontOfPlayer();
                // A front point on the player skips that enemy until the next teleport tick.
                if (currentPlayerPosition == frontSpawnPoint)
                {
                    continue;
                }

                enemy.SetNavMeshPosition(frontSpawnPoint);
            }
        }

        /// <summary>
        /// Won or lost, the whole object is deactivated, which stops running spawn coroutines and
        /// triggers OnDisable to drop all subscriptions.
        /// </summary>
        private void StopSpawning(bool isGameWon)
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The teleport ticker is left running.
        /// </summary>
        private void ResetSpawnTicker()
        {
            this.waveRepeatTicker.Reset();
            this.subWaveRepeatTicker.Reset();
        }

        /// <summary>
        /// With no enemies left, both spawn timers restart and a full wave spawns right away. With
        /// 1 to 9 left, a subwave spawns, so every death in that range adds one, each still limited
        /// by maxEnemies. The threshold of 10 does not follow maxEnemies.
        /// </summary>
        private void OnEnemyDeath()
        {
            int remainingEnemies = Collector<Enemy>.collection.Count;

            if (remainingEnemies == 0)
            {
                this.ResetSpawnTicker();
                this.SpawnWave();
            }
            else if (remainingEnemies < 10)
            {
                this.SpawnWave(this.subWaveAmount);
            }
        }

        #region Gizmos
        /// <summary>
        /// Draws nothing until a player transform exists. The positions array is reused by both
        /// sampling passes.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (!this.showInGameSpawnerGizmos || !Player.Player.playerTransform)
            {
                return;
            }

            Vector3 playerPosition = Player.Player.playerTransform.position;

            Vector3[] positions = new Vector3[this.sampleSize];

            if (this.drawPossibleWarpPoints)
            {
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = this.spawnPointProvider.GetSpawnPointInFrontOfPlayer();
                    // Red marks a sampled point closer to the player than SpawnRange.
                    Gizmos.color = Vector3.Distance(positions[i], playerPosition) < this.spawnPointProvider.SpawnRange
                        ? Color.red
                        : Color.cyan;

                    if (this.drawLines)
                    {
                        Gizmos.DrawLine(playerPosition, positions[i]);
                    }

                    if (this.drawSpheres)
                    {
                        Gizmos.DrawSphere(positions[i], 0.5f);
                    }
                }
            }

            if (this.drawPossibleSpawnPoints)
            {
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = this.spawnPointProvider.GetSpawnPointAroundPosition(Player.Player.playerTransform.position);
                    // Spawn samples use blue instead of cyan for points outside SpawnRange, so
                    // they can be told apart from warp samples.
                    Gizmos.color = Vector3.Distance(positions[i], playerPosition) < this.spawnPointProvider.SpawnRange
                        ? Color.red
                        : Color.blue;

                    if (this.drawLines)
                    {
                        Gizmos.DrawLine(playerPosition, positions[i]);
                    }

                    if (this.drawSpheres)
                    {
                        Gizmos.DrawSphere(positions[i], 0.5f);
                    }
                }
            }

            if (this.drawSpawnRange)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(playerPosition, this.spawnPointProvider.SpawnRange);
            }

            if (this.drawDespawnRange)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(playerPosition, this.despawnRange);
            }

            if (this.drawSpawnHistory)
            {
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

            if (this.drawEnemyDespawnability)
            {
                foreach (Enemy enemy in Collector<Enemy>.collection)
                {
                    // Uses the same strictly-greater test as the teleport pass, so red marks
                    // exactly the enemies the next teleport tick will move.
                    bool isDistantEnemy = Vector3.Distance(playerPosition, enemy.transform.position) > this.despawnRange;
                    Gizmos.color = isDistantEnemy ? Color.red : Color.white;

                    Gizmos.DrawSphere(enemy.transform.position, 1f);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Which of the four configs is used depends on EnemySpawner's elite mode flag and on whether
    /// the boss wave has started.
    /// </summary>
    [System.Serializable]
    public class EnemySpawnerSetup
    {
        /// <summary>
        /// Contains all waves for the main missions and side missions.
        /// </summary>
        [SerializeField] public SpawnerConfig spawnerConfig;

        /// <summary>
        /// Contains the boss enemies for the main missions and side missions.
        /// </summary>
        [SerializeField] public SpawnerConfig spawnerConfigBossWave;

        [Space(10)]

        /// <summary>
        /// Contains all waves for the special game mode 'Elite Mode'.
        /// </summary>
        [SerializeField] public SpawnerConfig spawnerConfigEliteMode;

        /// <summary>
        /// Contains the boss enemies for the special game mode 'Elite Mode'.
        /// </summary>
        [SerializeField] public SpawnerConfig spawnerConfigBossWaveEliteMode;
    }
}
