/*
 * Runs a wave-based survival objective. Setup resolves the optional HQ target, the wander zone and
 * the spawners, listens for spawns and starts the first wave after an optional countdown. Each
 * spawned enemy is sent at the HQ or, if there is none, at the player, and is tracked in a set of
 * all enemies and a set for the current wave. Update advances waves by timer or by kills and fails
 * the objective if the HQ dies, while OnEnemyDeath completes it once every enemy of every wave is
 * dead.
 */
using Oblelin.Game.AI;
using UnityEngine;
using System;
using Oblelin.Engine;
using System.Collections.Generic;
using Game.AI.Scripts;
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Game.Input;
using System.Threading.Tasks;

namespace Oblelin.Game.Combat.Missions
{
    public class SurvivalMissionObjectiveLogic : MissionObjectiveLogic
    {
        public const string HQ_BT_PARAMETER = "HQ";
        public const string WANDER_ZONE_PARAMETER = "WanderZone";

        /// <summary>
        /// Used both as the threat added on the player and as the aggro-lost range value.
        /// </summary>
        private const float PLAYER_THEAT = 10000;
        private const float AGGRO_LOST_RANGE = 10000;
        private const string AGGRO_LOST_RANGE_PARAMETER = "AggroLostRange";

        private SurvivalMissionObjectiveData m_data;
        private SurvivalMissionObjectiveConfig m_config;

        private BaseDamageable m_hqDamageable;
        private EnemySpawnerLogic[] m_spawnPoints;
        private WanderZone m_HqWanderZone;

        /// <summary>
        /// Live enemies from every wave; Destroy uses it to unsubscribe from their deaths.
        /// </summary>
        private HashSet<BaseDamageable> m_enemies;
        /// <summary>
        /// Only enemies spawned by the current wave; cleared when a new wave starts.
        /// </summary>
        private HashSet<BaseDamageable> m_waveEnemies;
        private bool m_started;
        /// <summary>
        /// True only when an HQ id is set and resolves to a BaseDamageable. It decides how enemies
        /// are targeted and whether the HQ's death fails the objective.
        /// </summary>
        private bool m_hasTarget;

        public SurvivalMissionObjectiveLogic(SurvivalMissionObjectiveData objectiveData, MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (SurvivalMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            if (m_config.HqDamagerReceiver != UniqueId.Empty && m_config.HqDamagerReceiver.TryGetMonoComponent(out m_hqDamageable))
            {
                m_hasTarget = true;
            }
            m_spawnPoints = new EnemySpawnerLogic[m_config.SpawnPoints.Length];
            m_config.HqWanderZone.TryGetMonoComponent(out m_HqWanderZone);

            for (int i = 0; i < m_spawnPoints.Length; i++)
            {
                m_config.SpawnPoints[i].TryGetMonoComponent(out m_spawnPoints[i]);
                // Listeners are scoped to each spawner's context, so each spawner's spawns reach
                // OnEnemySpawned through its own subscription.
                EventBus.WithContext(m_spawnPoints[i]).AddListener<AICharacterLogic>(EnemySpawnerEvents.EnemySpawned, OnEnemySpawned);
            }
            // Total over all waves times the spawner count: waves of 5 and 5 enemies with 2
            // spawners give 20, the number of deaths needed for completion.
            m_data.TotalEnemyCount = m_config.Waves.SelectMany(x => x.Enemies).Select(e => e.Amount).Sum() * m_spawnPoints.Length;
            MissionLogic.Instance.MissionData.HasWave = true;

            if (m_hasTarget)
            {
                m_data.TargetIds.Add(m_config.HqDamagerReceiver);
            }

            m_enemies = new HashSet<BaseDamageable>();
            m_waveEnemies = new HashSet<BaseDamageable>();
            // Until the countdown ends, m_started stays false and Update does no wave work.
            if(m_config.FirstWaveCountdown > 0)
            {
                Countdown(m_config.FirstWaveCountdown).UnityContinueWith(() =>
                {
                    m_started = true;
                    SpawnEnemyWave();
                });
            }
            else
            {
                m_started = true;
                SpawnEnemyWave();
            }
        }
        private async Task Countdown(float countdown)
        {
            var timer = 0f;
            while(timer < countdown)
            {
                // Time.deltaTime is scaled, so the countdown does not advance while the time scale
                // is 0.
                timer += Time.deltaTime;
                await Task.Yield();
            }
        }
        /// <summary>
        /// Unsubscribes from every spawner and from the death event of each enemy still held in
        /// m_enemies.
        /// </summary>
        public override void Destroy()
        {
            for (int i = 0; i < m_spawnPoints.Length; i++)
            {
                EventBus.WithContext(m_spawnPoints[i]).RemoveListener<AICharacterLogic>(EnemySpawnerEvents.EnemySpawned, OnEnemySpawned);
            }
            foreach (var enemy in m_enemies)
            {
                enemy.DeathOfEvent -= OnEnemyDeath;
            }
        }

        private void OnEnemySpawned(AICharacterLogic enemy)
        {
            if (enemy.TryGetComponent(out BehaviorTreeManager btManager))
            {
                // With an HQ, enemies get the HQ transform and wander zone as behaviour tree
                // variables; without one, they get a threat of 10000 on the player and an
                // aggro-lost range of the same value.
                btManager.SetAIType(BehaviorAIType.DestroyTarget);
                if (m_hasTarget)
                {
                    var hqTo = (BehaviorDesigner.Runtime.SharedTransform)m_hqDamageable.transform;
                    var wanderZoneTo = (SharedWanderZone)m_HqWanderZone;

                    btManager.SetVariable(HQ_BT_PARAMETER, hqTo);
                    btManager.SetVariable(WANDER_ZONE_PARAMETER, wanderZoneTo);
                }
                else
                {
                    var playerTo = (BehaviorDesigner.Runtime.SharedFloat)PLAYER_THEAT;
                    enemy.GetComponent<ThreatManager>().AddThreat(Singleton<GameData>.Instance.Player.transform, PLAYER_THEAT, true);
                    btManager.SetVariable(AGGRO_LOST_RANGE_PARAMETER, playerTo);
                }
            }
            // Enemies are tracked even when they have no behaviour tree manager.
            enemy.Damageable.DeathOfEvent += OnEnemyDeath;
            m_enemies.Add(enemy.Damageable);
            m_waveEnemies.Add(enemy.Damageable);
        }
        public override bool Update()
        {
            if (base.Update())
            {
                // Once the objective has ended on a timeout whose action is not Continue, the
                // remaining enemies lose their HQ variable, and on Succeed the HQ is made
                // invulnerable.
                if (m_config.IsTimed
                    && m_config.TimeoutStatus != TimeoutStatusAction.Continue
                    && m_data.TimeElapsed >= m_data.TimerDuration)
                {
                    foreach (var enemy in m_enemies)
                    {
                        var logic = enemy.GetComponent<CreatureCharacterLogic>();
                        var bt = logic?.BehaviorManager;
                        if (bt != null)
                        {
                            bt.SetVariableValue(HQ_BT_PARAMETER, null);
                        }
                    }

                    if (m_config.TimeoutStatus == TimeoutStatusAction.Succeed && m_hasTarget)
                    {
                        m_hqDamageable.AttachReceivingAffect(new InvulnerableDamageAffect());
                    }
                }
                // Returns true whenever the base update does, whatever the timeout branch did.
                return true;
            }

            // Still counting down to the first wave.
            if (!m_started)
            {
                return false;
            }

            if (!m_data.WavesOver())
            {
                m_data.WaveTimer -= Time.deltaTime;
                // A wave ends when its timer runs out, or early when it is flagged to end once all
                // its enemies are killed. Only deaths of enemies spawned in the current wave count
                // against WaveEnemyCount.
                if (m_data.WaveTimer <= 0 || (m_config.Waves[m_data.WaveIndex].EndWhenAllEnemiesAreKilled && m_data.WaveEnemyCount == 0))
                {
                    // The survived-wave count rises before NewWave moves the index; clearing
                    // m_waveEnemies stops leftovers from the old wave from lowering the new wave's
                    // count.
                    MissionLogic.Instance.MissionData.SurvivedWaves += 1;
                    m_data.NewWave();
                    m_waveEnemies.Clear();
                    SpawnEnemyWave();
                }
            }
            
            // Checked on each update where the base update returned false, even after the last
            // wave, so losing the HQ fails the objective at any point.
            if (m_hasTarget && m_hqDamageable.IsDead)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Failed);
                return true;
            }

            return false;
        }

        private void OnEnemyDeath(BaseDamageable damageable)
        {
            m_enemies.Remove(damageable);
            // Every death lowers the total, whichever wave the enemy came from.
            m_data.TotalEnemyCount--;
            if (m_waveEnemies.Remove(damageable))
            {
                m_data.WaveEnemyCount--;
            }

            // Completion needs the total to reach exactly 0, counting down from the value computed
            // in Setup.
            if (m_data.TotalEnemyCount == 0)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }
        private void SpawnEnemyWave()
        {
            if (m_data.WavesOver())
            {
                return;
            }

            var waveInfo = m_config.Waves[m_data.WaveIndex];
            // The level comes from the mission when UsePlayerLevel is set, otherwise from the
            // config.
            var level = m_config.UsePlayerLevel ? MissionLogic.Instance.EnemyLevel : m_config.CreatureLevel;

            foreach (var spawner in m_spawnPoints)
            {
                // Each spawner receives the whole wave description, which matches the per-spawner
                // multiplication in the enemy counts.
                spawner.Spawn(waveInfo, level);
            }
        }
    }
}
