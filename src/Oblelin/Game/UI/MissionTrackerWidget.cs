/*
 * Shows or hides the mission tracker element according to GameData's active mission, first at
 * start and again on each enable after initialisation. It reacts to mission bus events: a started
 * mission shows the element and sets it up, and a mission that is over plays the element's
 * complete state.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;
using UnityEngine.Serialization;


namespace Oblelin.Game.UI
{
    public class MissionTrackerWidget : UIWidget
    {
        [SerializeField]
        private MissionTrackerElementUI m_trackerElement;

        protected override void OnMonoStart()
        {
            base.OnMonoStart();
            LoadCurrentMission();
        }

        /// <summary>
        /// Every caller here passes the default false, so the animated Show and Hide run. The
        /// element is shown before Setup, and when there is no active mission it is hidden without
        /// its data being changed.
        /// </summary>
        void LoadCurrentMission(bool instant = false)
        {
            var activeMission = GameData.Instance.MissionState.ActiveMission;
            if(activeMission == null)
            {
                if (instant)
                {
                    m_trackerElement.HideInstant();
                }
                else
                {
                    m_trackerElement.Hide();
                }
            }
            else
            {
                if (instant)
                {
                    m_trackerElement.ShowInstant();
                }
                else
                {
                    m_trackerElement.Show();
                }

                m_trackerElement.Setup(activeMission);
            }
        }

        void OnEnable()
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);


            // Before initialisation OnMonoStart does the first load; later enables reload so that
            // missions started or ended while disabled are picked up.
            if(HasInited)
            {
                LoadCurrentMission();
            }
        }

        void OnDisable()
        {
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }

        void OnMissionOver(MissionData mission)
        {
            // The element is not hidden here; it stays visible in its On state until a new mission
            // starts or a reload finds no active mission.
            m_trackerElement.TriggerComplete();
        }

        void OnMissionStarted(MissionData mission)
        {
            m_trackerElement.Show();
            m_trackerElement.Setup(mission);
        }


    }
}
