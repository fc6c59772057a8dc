/*
 * Tracks resource harvesting for a mission objective. While the objective is set up, each resource
 * node collection announced on the event bus is credited to the objective data under that node's
 * config. Each Update then checks whether the collected amounts meet every configured quota. Setup
 * must run before Update so the listener is registered, and Destroy removes the listener again.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.ResourceNodes;
using System.Collections.Generic;
using Unity.Entities;
using static Oblelin.Game.Combat.Missions.HarvestResourceNodeMissionObjectiveConfig;

namespace Oblelin.Game.Combat.Missions
{
    public class HarvestResourceNodeMissionObjectiveLogic : MissionObjectiveLogic
    {
        private HarvestResourceNodeMissionObjectiveData m_data;
        private HarvestResourceNodeMissionObjectiveConfig m_config;

        public HarvestResourceNodeMissionObjectiveLogic(HarvestResourceNodeMissionObjectiveData objectiveData,
            MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (HarvestResourceNodeMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            EventBus.AddListener<Entity>(ResourceNodeEvents.COLLECTION_COMPLETE, OnCollectionComplete);
        }

        /// <summary>
        /// Looks up the config attached to the collected node's entity, so quotas are matched by
        /// node config rather than by the entity itself.
        /// </summary>
        private void OnCollectionComplete(Entity entity)
        {
            ResourceNodeConfig config = EntityManagerHelper.GetConfig<ResourceNodeConfig>(ECS.EntityManager, entity);
            m_data.AddResource(config);
        }

        public override bool Update()
        {
            if (base.Update())
            {
                return true;
            }

            if (ResourceObtained())
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false at the first configured resource whose collected amount is below its
        /// quantity, and returns true at once when the resource list is empty. For example, a quota
        /// of 3 with 2 collected keeps the objective open.
        /// </summary>
        private bool ResourceObtained()
        {
            IReadOnlyList<Resource> resources = m_config.GetResources();
            for (int i = 0; i < resources.Count; i++)
            {
                if (m_data.Resources[resources[i].NodeConfig] < resources[i].Quantity)
                {
                    return false;
                }
            }

            return true;
        }

        public override void Destroy()
        {
            EventBus.RemoveListener<Entity>(ResourceNodeEvents.COLLECTION_COMPLETE, OnCollectionComplete);
        }
    }
}
