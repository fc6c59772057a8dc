/*
 * Runs an endless-waves objective. After a delay, each wave spawns a fixed number of creatures
 * picked by weight, sends them at a defend target and through a wander zone, and the next delay
 * starts once all of them are dead and no spawn is still in flight. Creature levels rise by a step
 * per wave. The objective ends when the defend target or the player dies, succeeding only if the
 * minimum wave count was reached, or when the player leaves through the result window shown on
 * reaching that count. Setup must run before Update, and Destroy unhooks the death handlers it
 * added.
 */
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Assets;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.UI;
using Oblelin.Game.AI;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    /// <summary>
    /// Authoring settings for the waves; the logic reads them only through the read-only properties
    /// below.
    /// </summary>
    [MissionObjectiveNode("Infinite Waves")]
    public class InfiniteWavesMissionObjectiveConfig : MissionObjectiveConfig
    {
        [SerializeField]
        private bool m_usePlayerLevel = true;
        [SerializeField] 
        private int m_creatureLevel = 1;
        [SerializeField]
        private InfiniteCreatureSpawnSettings[] m_creatureSpawnSettings;
        [SerializeField] 
        private int m_waveSize;
        [SerializeField]
        private int m_minWaveCount = 3;
        [SerializeField] 
        private float m_waveDelay = 30.0f;
        [SerializeField] 
        private CreatureSpawnMode m_spawnMode;
        [SerializeField, Reference()]
        private UniqueId[] m_spawnPoints;
        [SerializeField]
        private float m_spawnRadius = 3;
        [SerializeField, Reference()] 
        private UniqueId m_defendTarget;
        [SerializeField] 
        private int m_levelIncrementStep = 1;
        [SerializeField, Reference()]
        private UniqueId m_wanderZone;

        public bool UsePlayerLevel=> m_usePlayerLevel;
        public int CreatureLevel => m_creatureLevel;
        public InfiniteCreatureSpawnSettings[] CreatureSpawnSettings => m_creatureSpawnSettings;
        public int WaveSize => m_waveSize;
        public int MinWaveCount => m_minWaveCount;
        public float WaveDelay => m_waveDelay;
        public CreatureSpawnMode SpawnMode => m_spawnMode;
        public UniqueId[] SpawnPoints => m_spawnPoints;
        public float SpawnRadius => m_spawnRadius;
        public UniqueId DefendTarget => m_defendTarget;
        public int LevelIncrementStep => m_levelIncrementStep;
        public UniqueId WanderZone => m_wanderZone;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new InfiniteWavesMissionObjectiveData();
        }

        /// <summary>
        /// Picks the localization key for the objective timer prompt from the timer display mode.
        /// The proportion mode reuses the elapsed key, and any other mode falls back to the general
        /// key.
        /// </summary>
        public override LocalizedString GetDefaultTimerPromptString() =>
            TimerDisplay switch
            {
                TimerDisplayMode.Elapsed => "UI/ui_objectiveTimerPrompt_defend_elapsed",
                TimerDisplayMode.Remaining => "UI/ui_objectiveTimerPrompt_defend_remaining",
                TimerDisplayMode.Proportion => "UI/ui_objectiveTimerPrompt_defend_elapsed",
                _ => "UI/ui_objectiveTimerPrompt_default_general",
            };

        public enum CreatureSpawnMode
        {
            RoundRobin,
            Random,
        }

        /// <summary>
        /// Weight sets how often this creature is picked, relative to the other entries, when a
        /// wave is filled.
        /// </summary>
        [Serializable]
        public struct InfiniteCreatureSpawnSettings
        {
            public AICharacterEntityConfig Config;
            public int Weight;
            [Min(1)]
            public int InitialLevel;
        }

        public override IEnumerable<AssetRef<GameObject>> Addressables => Enumerable.Empty<AssetRef<GameObject>>();
    }

    /// <summary>
    /// Holds wave progress: the number of waves started, the accumulated level offset and the count
    /// of live spawned creatures.
    /// </summary>
    public class InfiniteWavesMissionObjectiveData : MissionObjectiveData
    {
        public int WaveIndex { get; set; }
        public int CreatureLevel { get; set; }
        public int CreatureCount { get; set; }

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new InfiniteWavesMissionObjectiveLogic(this, configNode);
        }
    }

    public class InfiniteWavesMissionObjectiveLogic : MissionObjectiveLogic
    {
        private InfiniteWavesMissionObjectiveData m_data;
        private InfiniteWavesMissionObjectiveConfig m_config;
        private int m_spawnPointIndex;
        /// <summary>
        /// Running selection scores per spawn setting. They start from the weights in Setup and
        /// carry across waves, so picks in one wave affect the next.
        /// </summary>
        private int[] m_probabilities;
        private float m_waveTimer;
        private HashSet<BaseDamageable> m_creatures = new HashSet<BaseDamageable>();
        private bool m_hasDefendTarget;
        private BaseDamageable m_defendDamageable;
        private BaseDamageable m_playerDamageable;
        private List<Transform> m_spawnPoints;
        private WanderZone m_wanderZone;
        private bool m_waitingForWave;
        /// <summary>
        /// Counts spawns that have started but not yet finished. Together with CreatureCount it
        /// keeps a new wave from queuing while creatures are still being created.
        /// </summary>
        private int m_pendingSpawns;

        public InfiniteWavesMissionObjectiveLogic(InfiniteWavesMissionObjectiveData objectiveData,
            MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (InfiniteWavesMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            m_creatures.Clear();
            
            // Spawn point references that do not resolve are skipped, so this list can be shorter
            // than the configured array.
            m_spawnPoints = new List<Transform>(m_config.SpawnPoints.Length);
            for (int i = 0; i < m_config.SpawnPoints.Length; i++)
            {
                if (m_config.SpawnPoints[i].TryGetMonoComponent(out Transform p))
                {
                    m_spawnPoints.Add(p);
                }
            }

            // A set defend target enables the defend-target checks in Update and the HQ variable
            // given to spawned creatures.
            if (m_config.DefendTarget != UniqueId.Empty)
            {
                m_hasDefendTarget = true;
                m_config.DefendTarget.TryGetMonoComponent<BaseDamageable>(out m_defendDamageable);
            }

            m_config.WanderZone.TryGetMonoComponent<WanderZone>(out m_wanderZone);
            
            m_probabilities = m_config.CreatureSpawnSettings.Select(s => s.Weight).ToArray();
            // Starts in the waiting state with a zero timer, so the first wave also arrives only
            // after the wave delay.
            m_waitingForWave = true;

            m_playerDamageable = GameData.Instance.Player.GetComponent<BaseDamageable>();
            m_playerDamageable.DeathEvent += OnPlayerDeath;
        }

        public override void Destroy()
        {
            base.Destroy();
            foreach (var creature in m_creatures)
            {
                creature.DeathOfEvent -= OnCreatureDeath;
            }

            m_playerDamageable.DeathEvent -= OnPlayerDeath;
        }

        public override bool Update()
        {
            // The base reports the objective as finished. If that came from the timer running out
            // with a non-continue timeout action, each creature's HQ behavior variable is cleared,
            // and on a succeed action the defend target is also made invulnerable.
            if (base.Update())
            {
                if(m_config.IsTimed && m_config.TimeoutStatus != TimeoutStatusAction.Continue && m_data.TimeElapsed >= m_data.TimerDuration)
                {
                    foreach (var creature in m_creatures)
                    {
                        var logic = creature.GetComponent<CreatureCharacterLogic>();
                        var manager = logic?.BehaviorManager;
                        if (manager != null)
                        {
                            manager.SetVariableValue("HQ", null);
                        }
                    }

                    if (m_config.TimeoutStatus == TimeoutStatusAction.Succeed)
                    {
                        if (m_defendDamageable != null)
                        {
                            m_defendDamageable.AttachReceivingAffect(new InvulnerableDamageAffect());
                        }
                    }
                }

                return true;
            }

            // Losing the defend target still counts as success once the minimum wave count has
            // been started. For example, with a minimum of 3 it succeeds during wave 3 or later
            // and fails in waves 1 and 2.
            if (m_hasDefendTarget && m_defendDamageable.IsDead)
            {
                if (m_data.WaveIndex >= m_config.MinWaveCount)
                {
                    CompleteMissionObjective(MissionObjectiveStatus.Completed);
                }
                else
                {
                    CompleteMissionObjective(MissionObjectiveStatus.Failed);
                }

                return true;
            }

            // A wave is over only when no creature is alive and no spawn is pending; the delay
            // timer then restarts.
            if (!m_waitingForWave && m_data.CreatureCount == 0 && m_pendingSpawns == 0)
            {
                m_waitingForWave = true;
                m_waveTimer = 0;
            }

            if (m_waitingForWave)
            {
                m_waveTimer += Time.deltaTime;
                if (m_waveTimer >= m_config.WaveDelay)
                {
                    m_waitingForWave = false;
                    m_data.WaveIndex++;
                    m_data.CreatureLevel += m_config.LevelIncrementStep;
                    // When the minimum wave count is reached, the result window is shown once and
                    // offers to keep playing or leave. Leaving completes the objective through
                    // OnLeave.
                    if(m_data.WaveIndex==m_config.MinWaveCount)
            		{
            		    UIManager.Instance.Push<MissionResultUI>(TransitionType.DontHide, window=> window.KeepPlaying(OnLeave));
            		}
                    TriggerWave();
                }
            }

            return false;
        }
        
        private void OnLeave()
        {
            CompleteMissionObjective(MissionObjectiveStatus.Completed);
        }

        /// <summary>
        /// Maps a position among the positive scores to the array index that holds it, or returns
        /// -1 when there are fewer positive scores. For example, with scores [0, 3, -1, 2],
        /// position 0 gives 1 and position 1 gives 3.
        /// </summary>
        private int GetPositiveCreatureIndex(int index)
        {
            int currentIndex = 0;
            for (int i = 0; i < m_probabilities.Length; i++)
            {
                if (m_probabilities[i] > 0)
                {
                    currentIndex++;
                }
                
                if (currentIndex > index)
                {
                    return i;
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Fills a wave by repeated weighted draws. A random value up to the sum of positive scores
        /// picks the entry whose range contains it. Then every score grows by its weight and the
        /// picked score drops by that sum. With weights [2, 1], scores [2, 1] pick the first entry
        /// for values in (0, 2] and become [1, 2], so the second entry is likelier on the next
        /// draw.
        /// </summary>
        private void TriggerWave()
        {
            var waveSize = m_config.WaveSize;
            // The counter advances only when a draw spawns something, so a draw that hits no range
            // is repeated.
            for (var i = 0; i < waveSize;)
            {
                float rnd = UnityEngine.Random.Range(0.0f, 1.0f);
                int sumProbability = m_probabilities.Where(x => x > 0).Sum();
                float rndVal = sumProbability * rnd;
                
                var eraseProb = 0;
                var fromIndex = 0;

                for (int j = 0; j < m_probabilities.Length; j++)
                {
                    int index = GetPositiveCreatureIndex(j);
                    if (rndVal > fromIndex && rndVal <= fromIndex + m_probabilities[index])
                    {
                        // The spawn is not awaited; it runs on while the wave loop continues.
                        SpawnCreature(m_config.CreatureSpawnSettings[index]).UnityDebugCatch<Exception>();
                        eraseProb = index;
                        ++i;
                        break;
                    }

                    fromIndex += m_probabilities[index];
                }

                for (int j = 0; j < m_probabilities.Length; j++)
                {
                    m_probabilities[j] += m_config.CreatureSpawnSettings[j].Weight;
                    if (eraseProb == j && sumProbability > 0)
                    {
                        m_probabilities[j] -= sumProbability;
                    }
                }
            }
        }

        /// <summary>
        /// Places the creature at a random point within the spawn radius around the next spawn
        /// point, on the ground plane, and then spawns it. handleCharacter runs on the spawned
        /// character to set its level, its AI and its death tracking.
        /// </summary>
        private async Task SpawnCreature(InfiniteWavesMissionObjectiveConfig.InfiniteCreatureSpawnSettings settings)
        {
            var point = GetNextSpawnPoint();
            var circle = UnityEngine.Random.insideUnitCircle * m_config.SpawnRadius;
            var position = point.position + new Vector3(circle.x, 0, circle.y);
            var charConfig = settings.Config;

            Action<BaseCharacterLogic> handleCharacter = (character) =>
            {
                var config = m_config;

                // The first wave comes at the objective's level; each later wave one step higher.
                ECS.Add(character.CharacterEntity, new LevelComponent
                {
                    Level = (config.UsePlayerLevel ? MissionLogic.Instance.EnemyLevel : config.CreatureLevel)
                        + m_data.CreatureLevel - config.LevelIncrementStep
                });

                // Only creatures are tracked and counted. Other character types receive the level
                // but do not hold up the next wave.
                if (character is CreatureCharacterLogic creature)
                {
                    creature.BehaviorManager.SetAIType(BehaviorAIType.DestroyTarget);
                    m_creatures.Add(creature.Damageable);
                    creature.Damageable.DeathOfEvent += OnCreatureDeath;
                    // The count is incremented inside the spawn callback; until then the pending
                    // spawn keeps Update from queuing the next wave.
                    ++m_data.CreatureCount;

                    SharedWanderZone wanderZone = m_wanderZone;
                    creature.BehaviorManager.SetVariable("WanderZone", wanderZone);

                    if (m_hasDefendTarget)
                    {
                        SharedTransform ht = m_defendDamageable.transform;
                        creature.BehaviorManager.SetVariable("HQ", ht);
                    }
                }
            };

            var option = new CharacterUtils.SpawnOption
            {
                Position = position,
                Rotation = point.transform.rotation,
            };

            // Decremented in finally, so a spawn that throws still releases the wave gate.
            ++m_pendingSpawns;
            try
            {
                await CharacterUtils.SpawnCharacter(charConfig, option, handleCharacter);
            }
            finally
            {
                --m_pendingSpawns;
            }
        }

        /// <summary>
        /// Drops a dead creature from the live count and the tracked set, and unhooks the handler
        /// so each death counts once.
        /// </summary>
        private void OnCreatureDeath(BaseDamageable damageable)
        {
            --m_data.CreatureCount;
            damageable.DeathOfEvent -= OnCreatureDeath;
            m_creatures.Remove(damageable);
        }

        /// <summary>
        /// Uses the same outcome rule as losing the defend target.
        /// </summary>
        private void OnPlayerDeath()
        {
            if (m_data.WaveIndex >= m_config.MinWaveCount)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
            else
            {
                CompleteMissionObjective(MissionObjectiveStatus.Failed);
            }
        }

        /// <summary>
        /// Random mode picks any resolved spawn point. The default round-robin mode cycles through
        /// them; with three points the order is 0, 1, 2, 0. Either mode expects at least one
        /// resolved spawn point.
        /// </summary>
        private Transform GetNextSpawnPoint()
        {
            switch (m_config.SpawnMode)
            {
                case InfiniteWavesMissionObjectiveConfig.CreatureSpawnMode.Random:
                    return m_spawnPoints[UnityEngine.Random.Range(0, m_spawnPoints.Count)];
                default:
                    return m_spawnPoints[m_spawnPointIndex++ % m_spawnPoints.Count];
            }
        }
    }
}
