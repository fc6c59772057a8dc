/*
 * Runs a defense objective with one or more defense points, each with its own HQ target, spawn
 * points and list of timed enemy waves. The config lists the points, the data keeps per-point wave
 * progress plus an objective-wide enemy total, and the logic builds one DefensePointLogic per
 * point by pairing data and config at the same index. Setup on each point resolves scene
 * components, subscribes to spawn events, adds its enemies for all waves to the shared total and
 * starts its first wave. The objective fails when any HQ dies and completes when the shared total
 * reaches zero.
 */
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("MultipleDefense")]
    public class MultipleDefenseMissionObjectiveConfig : MissionObjectiveConfig
    {
        [SerializeField] private bool m_usePlayerLevel = true;
        [SerializeField] private int m_creatureLevel = 1;

        /// <summary>
        /// One entry per defense point. The data and logic constructors walk this list in order, so
        /// their per-point lists line up with it by index.
        /// </summary>
        [SerializeField] private List<DefensePointConfig> m_defensePointConfigs;

        public bool UsePlayerLevel => m_usePlayerLevel;
        public int CreatureLevel => m_creatureLevel;

        public List<DefensePointConfig> DefensePointConfigs => m_defensePointConfigs;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new MultipleDefenseMissionObjectiveData(this);
        }

        [System.Serializable]
        public class DefensePointConfig
        {
            [SerializeField] [Reference(null)] private UniqueId m_hqDamageReceiver;

            [Reference(null)]
            [SerializeField] private UniqueId[] m_spawnPoints;

            [SerializeField] [Reference(null)] private UniqueId m_hqWanderZone;

            [SerializeField] private WaveTrigger m_firstWaveTrigger;
            /// <summary>
            /// Seconds before the first wave spawns. A value of zero or less starts the first wave
            /// at once in Setup.
            /// </summary>
            [SerializeField] private float m_firstWaveCountdown = 5.0f;
            [SerializeField] private QuestObjectiveConfig m_firstWaveQuestObjective;

            [SerializeField] private WaveInfo[] m_waves;

            public UniqueId HqDamagerReceiver => m_hqDamageReceiver;

            public UniqueId[] SpawnPoints => m_spawnPoints;

            public UniqueId HqWanderZone => m_hqWanderZone;

            public WaveTrigger FirstWaveTrigger => m_firstWaveTrigger;
            public float FirstWaveCountdown => m_firstWaveCountdown;
            public QuestObjectiveConfig FirstWaveQuestObjective => m_firstWaveQuestObjective;

            public WaveInfo[] Waves => m_waves;
        }

        public enum WaveTrigger
        {
            Countdown,
            QuestObjective
        }

        /// <summary>
        /// Elapsed and Proportion share one prompt. Any mode without its own case, including None
        /// if it exists, falls through to the general default prompt.
        /// </summary>
        public override LocalizedString GetDefaultTimerPromptString()
        {
            switch (TimerDisplay)
            {
                case TimerDisplayMode.Elapsed:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_defend_elapsed";
                default:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_default_general";
                case TimerDisplayMode.Remaining:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_defend_remaining";
                case TimerDisplayMode.Proportion:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_defend_elapsed";
            }
        }

        public override IEnumerable<Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Engine.Assets.AssetRef<GameObject>>();
    }

    public class MultipleDefenseMissionObjectiveData : MissionObjectiveData
    {
        public class DefensePointData
        {
            private MultipleDefenseMissionObjectiveData m_parent;
            public MultipleDefenseMissionObjectiveData Parent => m_parent;

            private MultipleDefenseMissionObjectiveConfig.DefensePointConfig m_config;

            /// <summary>
            /// Index into the config's Waves. It runs past the last wave once all waves have been
            /// started, and WavesOver then returns true.
            /// </summary>
            public int WaveIndex { get; set; }
            public float WaveTimer { get; set; }
            /// <summary>
            /// Enemies of the current wave still alive. A wave with amounts 3 and 2 and two spawn
            /// points starts at (3 + 2) * 2 = 10, since every spawn point spawns the whole wave.
            /// </summary>
            public int WaveEnemyCount { get; set; }

            public DefensePointData(MultipleDefenseMissionObjectiveData parent, MultipleDefenseMissionObjectiveConfig.DefensePointConfig config)
            {
                m_parent = parent;
                m_config = config;

                WaveIndex = 0;
                // Reads Waves[0] directly, so each defense point needs at least one wave
                // configured.
                WaveTimer = m_config.Waves[WaveIndex].WaveDuration;
                WaveEnemyCount = m_config.Waves[0].Enemies.Select(e => e.Amount).Sum() * m_config.SpawnPoints.Length;
            }

            public void NewWave()
            {
                // The index is advanced before the bounds check. After the last wave, the timer
                // and count keep their old values and WavesOver becomes true.
                WaveIndex++;

                if (WaveIndex < m_config.Waves.Length)
                {
                    var waveCfg = m_config.Waves[WaveIndex];
                    WaveTimer = waveCfg.WaveDuration;
                    WaveEnemyCount = waveCfg.Enemies.Select(e => e.Amount).Sum() * m_config.SpawnPoints.Length;
                }
            }

            public bool WavesOver()
            {
                return WaveIndex >= m_config.Waves.Length;
            }
        }

        private MultipleDefenseMissionObjectiveConfig m_config;

        public int EnemyCount { get; set; }

        public List<DefensePointData> DefensePointDatas => m_defensePointDatas;
        private List<DefensePointData> m_defensePointDatas = new List<DefensePointData>();

        public MultipleDefenseMissionObjectiveData(MultipleDefenseMissionObjectiveConfig missionObjectiveConfig)
        {
            m_config = missionObjectiveConfig;
            EnemyCount = 0;

            // Builds one DefensePointData per config entry, in list order.
            foreach (var def in missionObjectiveConfig.DefensePointConfigs)
            {
                m_defensePointDatas.Add(new DefensePointData(this, def));
            }
        }

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new MultipleDefenseMissionObjectiveLogic(this, configNode);
        }
    }

    public class MultipleDefenseMissionObjectiveLogic : MissionObjectiveLogic
    {
        public class DefensePointLogic
        {
            private MultipleDefenseMissionObjectiveLogic m_parent;
            private MultipleDefenseMissionObjectiveData.DefensePointData m_data;
            private MultipleDefenseMissionObjectiveConfig.DefensePointConfig m_config;
            private BaseDamageable m_hqDamageable;
            private EnemySpawnerLogic[] m_spawnPoints;
            private WanderZone m_HqWanderZone;

            /// <summary>
            /// Enemies of this point still alive, across all waves; used to unsubscribe and to
            /// clear AI targets on timeout.
            /// </summary>
            private HashSet<BaseDamageable> m_enemies;
            /// <summary>
            /// Records the wave index each enemy spawned in, so that a death only reduces the
            /// counter of the wave it belongs to.
            /// </summary>
            private Dictionary<BaseDamageable, int> m_enemyWaves = new Dictionary<BaseDamageable, int>();

            private bool m_hasTarget = false;


            public DefensePointLogic(MultipleDefenseMissionObjectiveLogic parent, MultipleDefenseMissionObjectiveData.DefensePointData data, MultipleDefenseMissionObjectiveConfig.DefensePointConfig config)
            {
                m_parent = parent;
                m_data = data;
                m_config = config;
            }

            public void Setup()
            {
                // The HQ counts as a target only when its id is set and resolves to a damageable.
                // Otherwise enemies are pointed at the player instead.
                if (m_config.HqDamagerReceiver != UniqueId.Empty && m_config.HqDamagerReceiver.TryGetMonoComponent(out m_hqDamageable))
                {
                    m_hasTarget = true;
                }

                m_spawnPoints = new EnemySpawnerLogic[m_config.SpawnPoints.Length];
                m_config.HqWanderZone.TryGetMonoComponent(out m_HqWanderZone);
                for (int i = 0; i < m_spawnPoints.Length; i++)
                {
                    m_config.SpawnPoints[i].TryGetMonoComponent(out m_spawnPoints[i]);
                    // The listener is registered on each spawner's own event context, so only
                    // enemies from this point's spawners reach OnEnemySpawned.
                    EventBus.WithContext(m_spawnPoints[i]).AddListener<AICharacterLogic>(EnemySpawnerEvents.EnemySpawned, OnEnemySpawned);
                }
                // Adds this point's enemies for every wave to the shared total. For example, waves
                // with 5 and 3 enemies and two spawn points add (5 + 3) * 2 = 16.
                m_parent.AccumulateEnemyCountData(m_config.Waves.SelectMany(x=> x.Enemies).Select(e=> e.Amount).Sum()*m_spawnPoints.Length);

                MonoSingleton<MissionLogic>.Instance.MissionData.HasWave = true;

                if (m_hasTarget)
                {
                    m_data.Parent.TargetIds.Add(m_config.HqDamagerReceiver);
                }

                m_enemies = new HashSet<BaseDamageable>();

                if (m_config.FirstWaveCountdown > 0f)
                {
                    // The countdown in seconds becomes milliseconds (5.0 becomes 5000). The
                    // parent's started flag is shared, so the first point to start enables Update
                    // for every point.
                    Task.Delay((int)(m_config.FirstWaveCountdown * 1000)).UnityContinueWith(() => {
                        m_parent.SetStarted();
                        SpawnEnemyWave();
                    });
                }
                else
                {
                    m_parent.SetStarted();
                    SpawnEnemyWave();
                }
            }

            public void Destroy()
            {
                for (int i = 0; i < m_spawnPoints.Length; i++)
                {
                    // Mirrors the subscriptions made in Setup and OnEnemySpawned.
                    EventBus.WithContext(m_spawnPoints[i]).RemoveListener<AICharacterLogic>(EnemySpawnerEvents.EnemySpawned, OnEnemySpawned);
                }

                foreach (var enemy in m_enemies)
                {
                    enemy.DeathOfEvent -= OnEnemyDeath;
                }
            }

            private void OnEnemySpawned(AICharacterLogic enemy)
            {
                if (enemy.TryGetComponent(out BehaviorTreeManager behaviorManager))
                {
                    // With an HQ, the enemy's behavior tree receives the HQ transform and wander
                    // zone. Without one, the enemy gets a large threat on the player and an
                    // aggro-lost range variable set from the same constant.
                    behaviorManager.SetAIType(BehaviorAIType.DestroyTarget);
                    if (m_hasTarget)
                    {
                        var transformVar = (SharedTransform) m_hqDamageable.transform;
                        var wanderZoneVar = (SharedWanderZone) m_HqWanderZone;
                        behaviorManager.SetVariable(HQ_BT_PARAMETER, transformVar);
                        behaviorManager.SetVariable(WANDER_ZONE_PARAMETER, wanderZoneVar);
                    }
                    else
                    {
                        var aggroLost = (SharedFloat) PLAYER_THEAT;
                        enemy.GetComponent<ThreatManager>().AddThreat(GameData.Instance.Player.transform, PLAYER_THEAT, true);
                        behaviorManager.SetVariable(AGGRO_LOST_RANGE_PARAMETER, aggroLost);
                    }
                }

                // Enemies without a BehaviorTreeManager are still tracked and counted toward
                // completion.
                enemy.Damageable.DeathOfEvent += OnEnemyDeath;
                m_enemies.Add(enemy.Damageable);
                // Stores the wave that is current at spawn time. Enemies from an older wave that
                // die later do not reduce the newer wave's counter.
                m_enemyWaves[enemy.Damageable] = m_data.WaveIndex;
            }

            public void Timeout(bool grantHqInvulnerable)
            {
                // Clears the HQ variable on every tracked enemy's behavior tree. Enemies without
                // CreatureCharacterLogic are skipped.
                foreach (var enemy in m_enemies)
                {
                    var aiManager = enemy.GetComponent<Oblelin.Game.AI.CreatureCharacterLogic>()?.BehaviorManager;
                    if(aiManager != null)
                    {
                        aiManager.SetVariableValue(HQ_BT_PARAMETER, null);
                    }
                }

                // Invulnerability is only applied when the caller asks for it and an HQ was
                // resolved.
                if (grantHqInvulnerable && m_hasTarget)
                {
                    m_hqDamageable.AttachReceivingAffect(
                        new global::Game.AI.Scripts.InvulnerableDamageAffect()
                    );
                }
            }

            public bool Update()
            {
                if (!m_data.WavesOver())
                {
                    m_data.WaveTimer -= Time.deltaTime;
                    // && binds tighter than ||, so the wave ends when its timer runs out, or when
                    // the wave is flagged to end on all kills and its counter is zero.
                    if (m_data.WaveTimer <= 0f || m_config.Waves[m_data.WaveIndex].EndWhenAllEnemiesAreKilled && m_data.WaveEnemyCount == 0)
                    {
                        MonoSingleton<MissionLogic>.Instance.MissionData.SurvivedWaves += 1;
                        m_data.NewWave();
                        // SpawnEnemyWave returns early after the last wave, so the final timeout
                        // only counts a survived wave.
                        SpawnEnemyWave();
                    }
                }

                // Check HQ
                if (m_hasTarget && m_hqDamageable.IsDead)
                {
                    // Returning true here also stops the parent loop, so the remaining points are
                    // not updated this frame.
                    m_parent.CompleteMissionObjective(MissionObjectiveStatus.Failed);
                    return true;
                }

                return false;
            }

            private void OnEnemyDeath(BaseDamageable damageable)
            {
                // Death lowers the objective-wide total, and the wave counter only for enemies of
                // the current wave.
                if (m_enemyWaves.TryGetValue(damageable, out int wave) && wave == m_data.WaveIndex)
                {
                    m_data.WaveEnemyCount--;
                }
                m_enemyWaves.Remove(damageable);
                m_enemies.Remove(damageable);

                // Each death lowers the objective-wide total by exactly one.
                m_parent.EnemyDeathUpdateCountData();
            }

            private void SpawnEnemyWave()
            {
                if (m_data.WavesOver())
                {
                    return;
                }

                var waveCfg = m_config.Waves[m_data.WaveIndex];

                // Every spawn point in a wave uses the same level: the mission's enemy level, or
                // the fixed creature level from config.
                int level = m_parent.m_config.UsePlayerLevel ? MonoSingleton<MissionLogic>.Instance.EnemyLevel : m_parent.m_config.CreatureLevel;

                foreach (var spawnPoint in m_spawnPoints)
                {
                    spawnPoint.Spawn(waveCfg, level);
                }
            }
        }

        /// <summary>
        /// Names of behavior tree variables set on spawned enemies.
        /// </summary>
        public const string HQ_BT_PARAMETER = "HQ";
        public const string WANDER_ZONE_PARAMETER = "WanderZone";

        /// <summary>
        /// Threat amount added toward the player when a point has no HQ target.
        /// </summary>
        private const float PLAYER_THEAT = 10000f;
        private const float AGGRO_LOST_RANGE = 10000f;
        private const string AGGRO_LOST_RANGE_PARAMETER = "AggroLostRange";

        private MultipleDefenseMissionObjectiveData m_data;
        private MultipleDefenseMissionObjectiveConfig m_config;

        public override MissionObjectiveData MissionObjectiveData => m_data;

        /// <summary>
        /// Stays false until some point's first wave begins, which keeps Update from running wave
        /// timers during the initial countdown.
        /// </summary>
        private bool m_started = false;

        private List<DefensePointLogic> m_defensePointLogics = new List<DefensePointLogic>();

        public MultipleDefenseMissionObjectiveLogic(MultipleDefenseMissionObjectiveData objectiveData, MissionObjectivesGraph.Node configNode) : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (MultipleDefenseMissionObjectiveConfig)configNode.Value;

            int defLength = m_config.DefensePointConfigs.Count;
            for (int i = 0; i < defLength; i++)
            {
                // Pairs the data and config entries at the same index, which relies on the data
                // having been built from this same config list.
                m_defensePointLogics.Add(new DefensePointLogic(this, m_data.DefensePointDatas[i], m_config.DefensePointConfigs[i]));
            }
        }

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            foreach(var logic in m_defensePointLogics)
            {
                logic.Setup();
            }
        }

        private void SetStarted()
        {
            m_started = true;
        }

        private void AccumulateEnemyCountData(int count)
        {
            m_data.EnemyCount += count;
        }

        /// <summary>
        /// Completes once the shared total drops to zero or below. With a total of 16, the
        /// sixteenth death completes the objective, whichever point it belongs to.
        /// </summary>
        private void EnemyDeathUpdateCountData()
        {
            m_data.EnemyCount--;
            if (m_data.EnemyCount <= 0)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }

        public override void Destroy()
        {
            foreach(var logic in m_defensePointLogics)
            {
                logic.Destroy();
            }
        }

        public override bool Update()
        {
            if (base.Update())
            {
                // On a timeout whose action is not Continue, every point clears its enemies' HQ
                // target. The HQ becomes invulnerable only when the action is Succeed.
                if (m_config.IsTimed && m_data.TimeElapsed >= m_data.TimerDuration && m_config.TimeoutStatus != TimeoutStatusAction.Continue)
                {
                    foreach(var logic in m_defensePointLogics)
                    {
                        logic.Timeout(m_config.TimeoutStatus == TimeoutStatusAction.Succeed);
                    }
                }
                return true;
            }

            if (!m_started)
            {
                return false;
            }

            foreach (var logic in m_defensePointLogics)
            {
                // Points are updated in list order, and the first one that reports HQ death ends
                // the loop.
                if (logic.Update())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
