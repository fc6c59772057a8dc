/*
 * Base runtime for one mission objective, built from its data and graph node. Setup resets the
 * shared data from the config, places mission markers and activates the configured spawners;
 * subclasses call it first and then add their own targets. Update advances the timer of timed
 * objectives and ends them on timeout. CompleteMissionObjective sets the final status, dispatches
 * OBJECTIVE_OVER and removes every marker, while UpdateObjective records one finished target and
 * dispatches SUB_OBJECTIVE_UPDATE.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public abstract class MissionObjectiveLogic
    {
        /// Abstract property to reference a data object of the child's type,
        /// without needing to add this member/a new constructor to the child.
        public abstract MissionObjectiveData MissionObjectiveData { get; }
        public MissionObjectivesGraph.Node ConfigNode { get; }
        /// <summary>
        /// Marker objects keyed by the target id they sit on; CreateMissionMarkers fills it, and
        /// the destroy methods empty it.
        /// </summary>
        protected Dictionary<UniqueId, GameObject> m_missionMarkers = new Dictionary<UniqueId, GameObject>();

        private MissionObjectiveData m_data;
        private MissionObjectiveConfig m_config;

        public MissionObjectiveLogic(MissionObjectiveData objectiveData, MissionObjectivesGraph.Node configNode)
        {
            m_data = objectiveData;
            ConfigNode = configNode;
            m_config = configNode.Value;
        }

        public virtual void Setup(MissionData missionData) 
        {
            m_data.ObjectiveStatus = MissionObjectiveStatus.Active;
            // Clearing both id collections here lets a subclass refill TargetIds from an empty
            // state after calling this.
            m_data.TargetIds.Clear();
            m_data.CompletedIds.Clear();
            m_data.TimerDuration = m_config.TimerDuration;
            m_data.TimeElapsed = 0;
            m_data.TimerDisplay = m_config.TimerDisplay;
            CreateMissionMarkers();
            
            foreach(UniqueId id in m_config.Spawners)
            {
                if (id.TryGetMonoComponent(out BaseSpawner spawner))
                {
                    // A lookup on an object without a spawner already fails, so the spawner found
                    // here is never null.
                    if (spawner == null)
                        Debug.LogError($"No Spawner on object found for {id}");
                    else
                        spawner.Activate();
                }
                else
                {
                    // Spawner ids that resolve to nothing are only logged, and the remaining
                    // spawners are still activated.
                    Debug.LogError($"Object not found for {id}");
                }
            }
        }

        public virtual bool Update()
        {
            if (m_config.IsTimed)
            {
                m_data.TimeElapsed += Time.deltaTime;
                if (m_data.TimeElapsed >= m_data.TimerDuration)
                {
                    // Any other TimeoutStatus lets the time run past the duration, and the method
                    // keeps returning false.
                    if (m_config.TimeoutStatus == TimeoutStatusAction.Fail)
                    {
                        CompleteMissionObjective(MissionObjectiveStatus.Failed);
                        return true;
                    }
                    else if(m_config.TimeoutStatus == TimeoutStatusAction.Succeed)
                    {
                        CompleteMissionObjective(MissionObjectiveStatus.Completed);
                        return true;
                    }
                }
            }
            return false;
        }
        
        public virtual void Destroy() {}

        public virtual void CheckRetrocomplection() {}

        protected void CreateMissionMarkers()
        {
            List<MissionMarkerTarget> targets = m_config.GetMissionMarkerTargets();
            for (int i = 0; i < targets.Count; i++)
            {
                UniqueId targetId = targets[i].GetMissionMarkerTarget();
                // Targets whose id resolves to no GameObject get no marker.
                if (!targetId.TryGetGameObject(out GameObject target)) 
                    continue;
                
                GameObject missionMarkerGo = GameObject.Instantiate(QuestSystemConfiguration.Instance.QuestMarkerPrefab); 

                if (missionMarkerGo == null || target == null)
                    continue;

                Vector3 missionMarkerPosition = target.transform.position;
                // Lifted 0.01 above the target before the custom offset is added: a target at
                // (5,0,3) with offset (0,2,0) gives (5,2.01,3).
                missionMarkerPosition.y += 0.01f;
                missionMarkerPosition +=  targets[i].GetCustomMissionMarkerOffset();
                missionMarkerGo.transform.position = missionMarkerPosition;
                // Parenting after placement keeps the world position, and the marker then moves
                // with the target.
                missionMarkerGo.transform.parent = target.transform;
                // Scale is set after parenting, so size times the configured scale is relative to
                // the target's own scale; size (1,1,1) with scale 2 gives a local scale of
                // (2,2,2).
                missionMarkerGo.transform.localScale = targets[i].GetCustomMissionMarkerSize();
                missionMarkerGo.transform.localScale *=  targets[i].GetCustomMissionMarkerScale(m_config);
                // Dictionary.Add throws if two marker targets resolve to the same id.
                m_missionMarkers.Add(targetId, missionMarkerGo);
            }
        }

        protected virtual void CompleteMissionObjective(MissionObjectiveStatus status)
        {
            MissionObjectiveEventData eventData 
                = new MissionObjectiveEventData( MissionObjectiveData, ConfigNode );
            
            // Status is set before the dispatch, so OBJECTIVE_OVER listeners already read the
            // final status.
            this.MissionObjectiveData.ObjectiveStatus = status;
            EventBus.Dispatch(MissionObjectiveEvents.OBJECTIVE_OVER, eventData);
            DestroyMissionMarkers();
        }

        private void DestroyMissionMarkers()
        {
            foreach( KeyValuePair<UniqueId, GameObject> missionMarker in m_missionMarkers )
            {
                // Unity's null check also catches markers that were destroyed along with their
                // parent target.
                if (missionMarker.Value != null )
                    GameObject.Destroy(missionMarker.Value);
            }

            m_missionMarkers.Clear();
        }
        
        protected void DestroyMissionMarker(UniqueId missionMarkerId)
        {
            // Unknown ids are ignored, so calling this twice for one target is harmless.
            if (m_missionMarkers.ContainsKey(missionMarkerId)==false)
                return;
            
            if (m_missionMarkers[missionMarkerId] != null )
                GameObject.Destroy(m_missionMarkers[missionMarkerId]);
            
            m_missionMarkers.Remove(missionMarkerId);
        }
        
        public GameObject GetNearestMissionMarker()
        {
            GameObject result = null;
            foreach( KeyValuePair<UniqueId, GameObject> missionMarker in m_missionMarkers )
            {
                // Missing or inactive markers are skipped, and if none are left the result is
                // null.
                if (missionMarker.Value == null || missionMarker.Value.activeInHierarchy == false)
                    continue;
                
                // The first usable marker seeds the result and then compares equal to itself, so
                // only strictly nearer markers replace it.
                if (result == null)
                    result = missionMarker.Value;

                float distanceToResult = Vector3.Distance(GameData.Instance.Player.transform.position, result.transform.position);
                if (Vector3.Distance(GameData.Instance.Player.transform.position, missionMarker.Value.transform.position) < distanceToResult )
                    result = missionMarker.Value;
            }

            return result;
        }
        
        protected void UpdateObjective(UniqueId id)
        {
            // CompletedIds is a set, so a repeated id is counted once, but the event is still
            // dispatched again.
            m_data.CompletedIds.Add(id);

            MissionObjectiveEventData eventData
                = new MissionObjectiveEventData(MissionObjectiveData, ConfigNode);

            // Creating a tuple of the MissionObjectiveEventData and the id to dispatch this event
            EventBus.Dispatch(MissionObjectiveEvents.SUB_OBJECTIVE_UPDATE, (eventData, id));
        }
    }
}
