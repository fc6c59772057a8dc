/*
 * Runtime side of the destroy-destructible objective. Setup registers for DESTRUCTIBLE_DESTROYED
 * and keeps only the configured targets that resolve to a DAssetFamily not yet exploded; if none
 * remain, it completes at once. Each destroyed target is reported through UpdateObjective and
 * removed, and the objective completes when the pending set empties. Destroy must run to
 * unregister the listener.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Fracturing;
using Fracturing;

namespace Oblelin.Game.Combat.Missions
{
    public class DestroyDestructibleObjectiveLogic : MissionObjectiveLogic
    {
        private DestroyDestructibleObjectiveData m_data;
        private DestroyDestructibleObjectiveConfig m_config;
        
        /// <summary>
        /// Ids still waiting to be destroyed, while the shared data's TargetIds keeps every
        /// accepted target.
        /// </summary>
        private HashSet<UniqueId> m_destructibles;

        public DestroyDestructibleObjectiveLogic(DestroyDestructibleObjectiveData objectiveData, MissionObjectivesGraph.Node configNode) : base(objectiveData, configNode) 
        {
            m_data = objectiveData;
            m_config = (DestroyDestructibleObjectiveConfig)configNode.Value;
        }
        
        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData) 
        {
            // Must come first, because base Setup clears TargetIds and CompletedIds, which the
            // loop below refills.
            base.Setup(missionData);
            
            EventBus.AddListener<UniqueId>(DestructibleEvents.DESTRUCTIBLE_DESTROYED, OnDestructibleDestroyed);
            m_destructibles = new HashSet<UniqueId>();
            
            for(int i = 0; i < m_config.Destructibles.Length; i++)
            {
                UniqueId uniqueId = m_config.Destructibles[i];

                // Targets already exploded or lacking a DAssetFamily are skipped, so they are
                // neither pending nor counted in TotalTargetCount.
                if (uniqueId.TryGetMonoComponent(out DAssetFamily d) && d.Exploded == false)
                {
                    m_data.TargetIds.Add(uniqueId);
                    m_destructibles.Add(uniqueId);
                }
            }

            if (m_destructibles.Count == 0)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }

        public override bool Update()
        {
            // Only the base timer can end the objective here; true means it timed out this frame.
            if (base.Update())
            {
                return true;
            }

            return false;
        }
        
        private void OnDestructibleDestroyed(UniqueId id)
        {
            // Ids outside the pending set, including ones already removed, are ignored, so a
            // repeated event for one target counts once.
            if (m_destructibles.Contains(id))
            {
                UpdateObjective(id);
                m_destructibles.Remove(id);
                if (m_destructibles.Count == 0)
                    CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }
        
        public override void Destroy()
        {
            EventBus.RemoveListener<UniqueId>(DestructibleEvents.DESTRUCTIBLE_DESTROYED, OnDestructibleDestroyed);
            m_destructibles.Clear();
        }
    }
}
