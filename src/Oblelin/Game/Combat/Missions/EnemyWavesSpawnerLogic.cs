/*
 * Spawns scripted enemy waves at one spawn point and reports progress over the global event bus.
 * StartSpawner runs a coroutine that plays the configured waves one after another; each wave waits
 * out a countdown, spawns enemies one by one with a delay, then waits on a duration and optional
 * kill rules before the next wave. Spawned enemies are tracked in a set that shrinks as they die,
 * and a wave may name a target to attack, whose death raises TargetDestroyed. When all waves are
 * done the spawner marks itself Over and raises SpawnerOver; StopSpawner halts the coroutine and
 * switches the behaviour tree of tracked attackers back to default AI.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Building;
using Oblelin.Game.Combat;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.Combat.Missions
{
    /// <summary>
    /// Bus events whose payload is the spawner that raised them, so listeners can tell spawners
    /// apart.
    /// </summary>
    public static class WaveSpawnerEvents
    {
        public static readonly EventBusEvent<EnemyWavesSpawnerLogic> SpawnerOver =
            new EventBusEvent<EnemyWavesSpawnerLogic>();

        public static readonly EventBusEvent<EnemyWavesSpawnerLogic> TargetDestroyed =
            new EventBusEvent<EnemyWavesSpawnerLogic>();
    }

    public class EnemyWavesSpawnerLogic : MonoBehaviour
    {
        [SerializeField] private bool m_randomPosition = true;
        [SerializeField] private float m_spawnRadius = 2.0f;
        
        public float SpawnRadius => m_spawnRadius;
        public bool RandomPosition => m_randomPosition;
        /// <summary>
        /// Set to true only after the last wave of this spawner has ended.
        /// </summary>
        public bool Over { get; set; } = false;
        public bool EnemiesSpawned { get; private set; } = false;
        
        public const string HQ_BT_PARAMETER = "HQ";
        public const string WANDER_ZONE_PARAMETER = "WanderZone";
        /// <summary>
        /// Used both as the threat added toward the player and as the aggro lost range, so
        /// untargeted enemies keep chasing the player.
        /// </summary>
        private const float PLAYER_THEAT = 10000f;
        private const float AGGRO_LOST_RANGE = 10000f;
        private const string AGGRO_LOST_RANGE_PARAMETER = "AggroLostRange";
        /// <summary>
        /// Maximum distance, in world units, for snapping a random spawn point onto the navmesh.
        /// </summary>
        private const float SAMPLE_MAX_DISTANCE = 2.0f;
        
        private WaveSpawnerSettings m_settings;
        /// <summary>
        /// Enemies of the current wave that have spawned with a behaviour tree manager and are
        /// still alive; deaths remove them, and the set is cleared at the end of each wave.
        /// </summary>
        private HashSet<BaseDamageable> m_spawnedEnemies = new HashSet<BaseDamageable>();
        /// <summary>
        /// True while the current wave names a target; read by the spawn callback and by
        /// StopSpawner.
        /// </summary>
        private bool m_hasTarget = false;
        private BaseDamageable m_targetDamageable;
        private WanderZone m_targetWanderZone;
        private Coroutine m_spawnerCoroutine;
        private int m_enemyLevel;

        /// <summary>
        /// Must be called before StartSpawner, since the coroutine reads m_settings and
        /// m_enemyLevel.
        /// </summary>
        public void Setup(WaveSpawnerSettings settings, int enemyLevel)
        {
            m_settings = settings;
            m_enemyLevel = enemyLevel;
        }

        public void StartSpawner()
        {
            m_spawnerCoroutine = StartCoroutine(SpawnFunc());
        }

        /// <summary>
        /// Safe to call more than once: the coroutine handle is cleared after stopping. The AI
        /// reset below applies only when the current wave has a target.
        /// </summary>
        public void StopSpawner()
        {
            if (m_spawnerCoroutine != null)
            {
                StopCoroutine(m_spawnerCoroutine);
                m_spawnerCoroutine = null;
            }

            foreach (BaseDamageable damageable in m_spawnedEnemies)
            {
                if (damageable.TryGetComponent(out BehaviorTreeManager btManager))
                {
                    if (btManager.AIType == BehaviorAIType.DestroyTarget && m_hasTarget)
                    {
                        btManager.BehaviorTree.DisableBehavior();
                        // Variable values are read before SetAIType and written back by name
                        // afterwards, so each variable the tree still has after the switch keeps
                        // its earlier value.
                        List<BehaviorDesigner.Runtime.SharedVariable> variables = btManager.BehaviorTree.GetAllVariables();
                        btManager.SetAIType(BehaviorAIType.Default);

                        foreach (BehaviorDesigner.Runtime.SharedVariable sharedVariable in variables)
                        {
                            var variable = btManager.BehaviorTree.GetVariable(sharedVariable.Name);
                            
                            if (variable != null)
                            {
                                variable.SetValue(sharedVariable.GetValue());
                            }
                        }

                        btManager.BehaviorTree.EnableBehavior();
                    }
                }
            }
        }

        /// <summary>
        /// Waves run strictly in order, each starting only after the previous SpawnWave coroutine
        /// has finished.
        /// </summary>
        private IEnumerator SpawnFunc()
        {
            for (int i = 0; i < m_settings.WaveData.Length; i++)
            {
                yield return SpawnWave(m_settings.WaveData[i]);
            }

            Over = true;
            EventBus.Dispatch(WaveSpawnerEvents.SpawnerOver, this);
        }

        /// <summary>
        /// A wave moves through these steps in order: resolve the target, count down, spawn, wait
        /// out the duration, optionally wait for all kills, then unsubscribe and clear tracking.
        /// </summary>
        private IEnumerator SpawnWave(WaveData waveData)
        {
            EnemiesSpawned = false;
            m_hasTarget = false;

            if (waveData.TargetDamageable != UniqueId.Empty)
            {
                m_hasTarget = true;

                waveData.TargetDamageable.TryGetMonoComponent(out m_targetDamageable);
                // This subscription lasts for the wave and is removed at the end of it.
                m_targetDamageable.DeathOfEvent += OnTargetDestroyed;

                if (waveData.TargetWanderZone != UniqueId.Empty)
                {
                    waveData.TargetWanderZone.TryGetMonoComponent(out m_targetWanderZone);
                }
            }

            yield return new WaitForSeconds(waveData.WaveCountdown);

            // The start time is taken after the countdown, so WaveDuration includes the time spent
            // spawning.
            float waveStartTime = Time.time;
            
            for (int enemyIndex = 0; enemyIndex < waveData.Enemies.Length; enemyIndex++)
            {
                int spawnCount = waveData.Enemies[enemyIndex].Amount;
                
                // Each enemy waits SpawnDelay after it spawns. For example, amounts of 3 and 2
                // with a 2-second delay spend 10 seconds spawning before the duration loop is
                // checked.
                for (int i = 0; i < spawnCount; i++)
                {
                    Vector3 spawnPosition = transform.position;

                    if (m_randomPosition)
                    {
                        Vector2 randomCircle = UnityEngine.Random.insideUnitCircle * m_spawnRadius;
                        spawnPosition += new Vector3(randomCircle.x, 0.0f, randomCircle.y);
                    }

                    // The spawn point is snapped onto the navmesh only when it is random; if no
                    // navmesh point lies within SAMPLE_MAX_DISTANCE, the unsnapped point is used.
                    if (m_randomPosition && NavMesh.SamplePosition(spawnPosition, out NavMeshHit hit, SAMPLE_MAX_DISTANCE, NavMesh.AllAreas))
                    {
                        spawnPosition = hit.position;   
                    }

                    WaveData.EnemyInfo enemyInfo = waveData.Enemies[enemyIndex];

                    // The spawn task is not awaited, so the coroutine carries on at once; an enemy
                    // joins m_spawnedEnemies only when its spawn callback runs.
                    AyncSpawn(enemyInfo.Config, enemyInfo.Class, spawnPosition, transform.rotation, m_enemyLevel).UnityDebugCatch<Exception>();
                    yield return new WaitForSeconds(waveData.SpawnDelay);
                }
            }
            
            // Waits until WaveDuration has passed since the first spawn, and ends early only if
            // EndWhenAllEnemiesAreKilled is set and the tracked set is empty.
            while (Time.time - waveStartTime < waveData.WaveDuration)
            {
                if (waveData.EndWhenAllEnemiesAreKilled && AllEnemiesKilled())
                    break;

                yield return null;
            }

            // After the duration, MustKillAllEnemies holds the wave with no time limit until every
            // tracked enemy has died.
            while (waveData.MustKillAllEnemies && !AllEnemiesKilled())
            {
                yield return null;   
            }
            
            // Survivors are unsubscribed and dropped from tracking, so the next wave starts with
            // an empty set.
            foreach (BaseDamageable damageable in m_spawnedEnemies)
            {
                damageable.DeathOfEvent -= OnEnemyDeath;
            }
            
            m_spawnedEnemies.Clear();

            if (m_hasTarget)
            {
                m_targetDamageable.DeathOfEvent -= OnTargetDestroyed;
            }
        }

        /// <summary>
        /// The callback gives each spawned character its level and class, switches its behaviour
        /// tree to DestroyTarget, and either aims it at the wave's target and wander zone or gives
        /// it a large threat toward the player.
        /// </summary>
        private async Task AyncSpawn(AICharacterEntityConfig config, AICharacterClass characterClass, Vector3 position, Quaternion rotation, int level)
        {
            Action<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> onSpawn = (character) =>
            {
                character.CharacterEntity.Add(new LevelComponent { Level = level});
                character.CharacterEntity.Add(new AICharacterClassComponent { CharacterClass = characterClass });

                AICharacterLogic logic = character as AICharacterLogic;

                if (logic.TryGetComponent(out BehaviorTreeManager btManager))
                {
                    btManager.SetAIType(BehaviorAIType.DestroyTarget);

                    if (m_hasTarget)
                    {
                        // Both assignments use the shared variable types' implicit conversions;
                        // the wander zone may still hold the value from an earlier wave if this
                        // wave names none.
                        BehaviorDesigner.Runtime.SharedTransform targetTransform = m_targetDamageable.transform;
                        SharedWanderZone wanderZoneRef = m_targetWanderZone;
                        btManager.SetVariable(HQ_BT_PARAMETER, targetTransform);
                        btManager.SetVariable(WANDER_ZONE_PARAMETER, wanderZoneRef);
                    }
                    else
                    {
                        BehaviorDesigner.Runtime.SharedFloat aggroRange = PLAYER_THEAT;
                        logic.GetComponent<ThreatManager>().AddThreat(GameData.Instance.Player.transform, PLAYER_THEAT,
                            true);
                        btManager.SetVariable(AGGRO_LOST_RANGE_PARAMETER, aggroRange);
                    }

                    // Only characters with a BehaviorTreeManager are tracked, so any others never
                    // hold up AllEnemiesKilled.
                    logic.Damageable.DeathOfEvent += OnEnemyDeath;
                    m_spawnedEnemies.Add(logic.Damageable);
                }
            };

            CharacterUtils.SpawnOption spawnOption = new CharacterUtils.SpawnOption { Position = position, Rotation = rotation };
            await CharacterUtils.SpawnCharacter(config, spawnOption, onSpawn);
        }

        private void OnEnemyDeath(BaseDamageable damageable)
        {
            m_spawnedEnemies.Remove(damageable);
        }

        /// <summary>
        /// Unsubscribes from deaths first, then StopSpawner walks the same set to reset the AI of
        /// tracked attackers.
        /// </summary>
        private void OnDestroy()
        {
            foreach (BaseDamageable damageable in m_spawnedEnemies)
            {
                damageable.DeathOfEvent -= OnEnemyDeath;
            }

            StopSpawner();
        }

        /// <summary>
        /// An empty set counts as killed, including a wave whose spawns have not finished yet.
        /// </summary>
        private bool AllEnemiesKilled()
        {
            return m_spawnedEnemies.Count == 0;
        }

        /// <summary>
        /// Forwards the target's death to the bus with this spawner as the payload.
        /// </summary>
        private void OnTargetDestroyed(BaseDamageable damageable)
        {
            EventBus.Dispatch(WaveSpawnerEvents.TargetDestroyed, this);
        }
    }
}
