/*
 * Defines an interact objective that completes once the player has started an interaction with
 * every referenced target. Setup copies the targets into the data's target list and into a pending
 * set, and listens for interaction-start events; each matching event removes one target.
 * CheckRetrocomplection settles targets whose interaction the mission logic has already recorded.
 * Destroy stops listening and empties the pending set.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Interactions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Interact")]
    public class InteractMissionObjectiveConfig : MissionObjectiveConfig
    {
        [Reference()] 
        [SerializeField]
        private UniqueId[] m_targets = Array.Empty<UniqueId>();

        public UniqueId[] Targets => m_targets;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new InteractMissionObjectiveData();
        }

        public override IEnumerable<Oblelin.Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Oblelin.Engine.Assets.AssetRef<GameObject>>();
    }

    public class InteractMissionObjectiveData : MissionObjectiveData
    {

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new InteractMissionObjectiveLogic(this, configNode);
        }
    }

    public class InteractMissionObjectiveLogic : MissionObjectiveLogic
    {
        private InteractMissionObjectiveData m_data;
        private InteractMissionObjectiveConfig m_config;
        /// <summary>
        /// Holds the targets still waiting for an interaction. Despite its name, it holds what
        /// remains, not what is done.
        /// </summary>
        private HashSet<UniqueId> m_interacted = new HashSet<UniqueId>();

        public InteractMissionObjectiveLogic(InteractMissionObjectiveData objectiveData,
            MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (InteractMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractStarted);
            foreach (UniqueId targetId in m_config.Targets)
            {
                m_data.TargetIds.Add(targetId);
                m_interacted.Add(targetId);
            }
        }

        /// <summary>
        /// Removes each pending target that is already in the mission's recorded interactions,
        /// reports it, and completes only when none were missing. Removals are collected first
        /// because the set cannot change while it is being enumerated. With no targets configured,
        /// the objective completes here straight away.
        /// </summary>
        public override void CheckRetrocomplection()
        {
            bool hasInteracted = true;
            var complete = new List<UniqueId>();
            foreach (var target in m_interacted)
            {
                if (!MissionLogic.Instance.Interacted.Contains(target))
                {
                    hasInteracted = false;
                    continue;
                }

                complete.Add(target);
                UpdateObjective(target);
            }

            foreach (var id in complete)
            {
                m_interacted.Remove(id);
            }

            if (hasInteracted)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }

        /// <summary>
        /// Interaction progress is event driven, so Update only defers to the base checks.
        /// </summary>
        public override bool Update()
        {
            if (base.Update())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Interactions with unlisted or already counted objects are ignored, so each target
        /// advances the objective once and the last one completes it.
        /// </summary>
        private void OnInteractStarted(InteractableObject interactableObject)
        {
            var id = interactableObject.UniqueId;
            if (m_interacted.Contains(id))
            {
                m_interacted.Remove(id);
                UpdateObjective(id);
                if (m_interacted.Count == 0)
                {
                    CompleteMissionObjective(MissionObjectiveStatus.Completed);
                }
            }
        }

        public override void Destroy()
        {
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractStarted);
            m_interacted.Clear();
        }
    }
}
