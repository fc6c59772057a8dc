/*
 * Defines a mission objective that completes once every configured enemy spawner reports it is
 * complete. The config node creates an empty data object, and that data creates the logic, which
 * reads the spawner ids back from the config on the graph node. Setup resolves those ids into
 * spawner components once. Update then polls the resolved spawners each frame until all are done.
 */
using Oblelin.Engine;
using Game.Combat.Missions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Kill spawned enemies")]
    public class KillSpawnedEnemiesMissionObjectiveConfig : MissionObjectiveConfig
    {
        /// <summary>
        /// The data object carries no state of its own; the logic below gets its settings by
        /// casting the graph node's value back to this config.
        /// </summary>
        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new KillSpawnedEnemiesMissionObjectiveData();
        }

        public override IEnumerable<Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Engine.Assets.AssetRef<GameObject>>();
    }

    public class KillSpawnedEnemiesMissionObjectiveData : MissionObjectiveData
    {
        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new KillSpawnedEnemiesMissionObjectiveLogic(this, configNode);
        }
    }

    public class KillSpawnedEnemiesMissionObjectiveLogic : MissionObjectiveLogic
    {
        private KillSpawnedEnemiesMissionObjectiveData m_data;
        private KillSpawnedEnemiesMissionObjectiveConfig m_config;
        public override MissionObjectiveData MissionObjectiveData => m_data;

        /// <summary>
        /// Filled once in Setup; it holds only the ids that resolved to a spawner component.
        /// </summary>
        private List<BaseEnemySpawner> m_spawners = new List<BaseEnemySpawner>();

        public KillSpawnedEnemiesMissionObjectiveLogic(KillSpawnedEnemiesMissionObjectiveData objectiveData, MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (KillSpawnedEnemiesMissionObjectiveConfig)configNode.Value;
        }

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);

            // Ids that don't resolve to a spawner are skipped silently, so they never block
            // completion.
            foreach(UniqueId spawnerId in m_config.Spawners)
            {
                BaseEnemySpawner spawner;
                if(spawnerId.TryGetMonoComponent(out spawner))
                {
                    m_spawners.Add(spawner);
                }
            }
        }

        public override bool Update()
        {
            // When the base update returns true, that result is passed on and the spawners are not
            // polled this frame.
            if (base.Update())
            {
                return true;
            }

            // ANDs IsComplete across all resolved spawners. With an empty list the flag stays
            // true, so the objective completes on the first update that gets this far.
            bool isSpawnerComplete = true;
            foreach(BaseEnemySpawner spawner in m_spawners)
            {
                isSpawnerComplete = isSpawnerComplete && spawner.IsComplete;
            }

            if (isSpawnerComplete)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
                return true;
            }

            return false;
        }
    }
}
