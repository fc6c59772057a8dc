/*
 * Runs an enemy-waves objective: on Setup it resolves each configured spawn point to its spawner
 * component, hands it its settings and an enemy level, and starts it at once. Completion is driven
 * by global event bus messages from the spawners: the objective succeeds when every spawner has
 * finished its waves and fails as soon as any spawner's defended target dies. Destroy stops all
 * spawners and removes both listeners.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Combat.Missions
{
    public class EnemyWavesObjectiveLogic : MissionObjectiveLogic
    {
        private EnemyWavesObjectiveData m_data;
        private EnemyWavesObjectiveConfig m_config;

        private List<EnemyWavesSpawnerLogic> m_spawners;

        public EnemyWavesObjectiveLogic(EnemyWavesObjectiveData objectiveData, MissionObjectivesGraph.Node configNode) :
            base(objectiveData, configNode)
        {
            m_data = objectiveData;
            // The node's value must be an EnemyWavesObjectiveConfig, or this cast throws.
            m_config = (EnemyWavesObjectiveConfig) configNode.Value;
        }

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);

            m_spawners = new List<EnemyWavesSpawnerLogic>();
            // With UsePlayerLevel the level comes from the running MissionLogic singleton, so that
            // singleton must exist before Setup; otherwise the fixed CreatureLevel is used.
            int enemyLevel = m_config.UsePlayerLevel
                ? MonoSingleton<MissionLogic>.Instance.EnemyLevel
                : m_config.CreatureLevel;

            for (int i = 0; i < m_config.WaveSpawners.Length; i++)
            {
                WaveSpawnerSettings spawnerSettings = m_config.WaveSpawners[i];
                // Each SpawnPoint is expected to resolve to an EnemyWavesSpawnerLogic; the
                // returned flag is not checked before the component is set up and started.
                spawnerSettings.SpawnPoint.TryGetMonoComponent(out EnemyWavesSpawnerLogic spawnerLogic);
                m_spawners.Add(spawnerLogic);

                spawnerLogic.Setup(spawnerSettings, enemyLevel);
                spawnerLogic.StartSpawner();
            }

            // Listeners go onto the global bus, so these handlers receive events from any spawner
            // and rely on the m_spawners list for the completion check.
            EventBus.AddListener<EnemyWavesSpawnerLogic>(WaveSpawnerEvents.SpawnerOver, OnSpawnerOver);
            EventBus.AddListener<EnemyWavesSpawnerLogic>(WaveSpawnerEvents.TargetDestroyed, OnTargetDestroy);
        }

        public override void Destroy()
        {
            base.Destroy();

            // Stopping a spawner also hands its surviving enemies back to default AI.
            foreach (EnemyWavesSpawnerLogic logic in m_spawners)
            {
                logic.StopSpawner();
            }

            EventBus.RemoveListener<EnemyWavesSpawnerLogic>(WaveSpawnerEvents.SpawnerOver, OnSpawnerOver);
            EventBus.RemoveListener<EnemyWavesSpawnerLogic>(WaveSpawnerEvents.TargetDestroyed, OnTargetDestroy);
        }

        /// <summary>
        /// The spawner argument is ignored; the method scans all spawners and returns early while
        /// any is not Over. For example, with two spawners, the first one to finish finds the
        /// second still running and does nothing, and the second one's event then completes the
        /// objective.
        /// </summary>
        private void OnSpawnerOver(EnemyWavesSpawnerLogic spawner)
        {
            for (int i = 0; i < m_spawners.Count; i++)
            {
                var currentSpawner = m_spawners[i];
                if (!currentSpawner.Over) return;
            }

            CompleteMissionObjective(MissionObjectiveStatus.Completed);
        }

        /// <summary>
        /// Any single target death fails the whole objective, however many spawners are still
        /// running.
        /// </summary>
        private void OnTargetDestroy(EnemyWavesSpawnerLogic spawner)
        {
            CompleteMissionObjective(MissionObjectiveStatus.Failed);
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;
    }
}
