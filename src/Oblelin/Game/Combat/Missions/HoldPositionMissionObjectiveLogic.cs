/*
 * Defines a hold-position objective. The config names a trigger volume, a duration and whether
 * leaving resets progress, and the data keeps the accumulated time. The logic hooks the trigger's
 * enter and exit callbacks in Setup and tracks whether the player is inside. Update adds frame
 * time while the player is inside and completes the objective once the accumulated time reaches
 * the duration. Destroy unhooks the same callbacks, so Setup has to have run first.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Hold position")]
    public class HoldPositionMissionObjectiveConfig : MissionObjectiveConfig
    {
        [MinAttribute(0.1f)]
        [SerializeField]
        private float m_duration = 10;
        [SerializeField]
        private bool m_resetOnExit = true;
        [SerializeField, Oblelin.Engine.Reference()]
        private UniqueId m_target;

        /// <summary>
        /// Resolves the referenced object to its TriggerCallback each time it is read, and returns
        /// null when the reference does not resolve.
        /// </summary>
        public TriggerCallback Callback
        {
            get { if (m_target.TryGetMonoComponent(out TriggerCallback t)) return t; else return null; }
        }

        public float Duration => m_duration;
        public bool ResetOnExit => m_resetOnExit;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new HoldPositionMissionObjectiveData();
        }

        public override IEnumerable<Oblelin.Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Oblelin.Engine.Assets.AssetRef<GameObject>>();
    }

    public class HoldPositionMissionObjectiveData : MissionObjectiveData
    {
        public float Time { get; set; }

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new HoldPositionMissionObjectiveLogic(this, configNode);
        }
    }

    public class HoldPositionMissionObjectiveLogic : MissionObjectiveLogic
    {
        private HoldPositionMissionObjectiveData m_data;
        private Transform m_player;
        private HoldPositionMissionObjectiveConfig m_config;
        private TriggerCallback m_callback;
        private Transform m_target;
        private bool m_inside;

        public HoldPositionMissionObjectiveLogic(HoldPositionMissionObjectiveData objectiveData,
            MissionObjectivesGraph.Node configNode) : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (HoldPositionMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            // Progress always restarts from zero at setup, so any stored time is not carried into
            // this run.
            m_data.Time = 0;
            m_player = GameData.Instance.Player.transform;
            m_callback = m_config.Callback;
            m_callback.OnEnter += OnTriggerEnter;
            m_callback.OnExit += OnTriggerExit;
        }

        void OnTriggerEnter(Collider other)
        {
            if(other.gameObject == GameData.Instance.Player)
            {
                m_inside = true;
            }
        }

        /// <summary>
        /// Only the player's exit matters. For example, with a duration of 10 and reset on exit,
        /// leaving after 6 seconds drops the time to 0. Without reset the 6 seconds stay and 4 more
        /// are needed.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (other.gameObject == GameData.Instance.Player)
            {
                m_inside = false;
                if (m_config.ResetOnExit)
                    m_data.Time = 0;
            }
        }

        public override bool Update()
        {
            if (base.Update())
            {
                return true;
            }

            if (m_inside)
            {
                m_data.Time += Time.deltaTime;
            }

            // This is checked every frame, even while the player is outside, so the objective
            // completes as soon as the stored time reaches the duration.
            if (m_data.Time >= m_config.Duration)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
                return true;
            }

            return false;
        }

        public override void Destroy()
        {
            m_callback.OnEnter -= OnTriggerEnter;
            m_callback.OnExit -= OnTriggerExit;
        }
    }
}
