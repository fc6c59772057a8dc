/*
 * Shows a countdown for the current timed mission objective. On enable and after a zone loads, the
 * active mission's objectives are replayed through OnObjectiveStarted. A timed objective whose
 * timer display isn't hidden becomes current, turns the ShowTimer state on and fills in the prompt
 * and timer text. LateUpdate then rewrites the timer text every frame while the display is on. The
 * display is hidden when the current objective ends or when a zone unloads or reloads.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ObjectiveTimerUI : MonoBehaviour, IUICustomEventProvider
    {
        private enum State
        {
            ShowTimer = 1 << 20
        }

        public Type AdditionalEvents => _additionalEvents;
        /// <summary>
        /// The type is cached once and shared by all instances.
        /// </summary>
        private static readonly Type _additionalEvents = typeof(State);

        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private TextTarget m_promptText;
        [SerializeField] private TextTarget m_timerText;
        
        private bool m_isDisplayActive;
        MissionObjectiveEventData m_currentObjEventData;
        
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        private void OnEnable()
        {
            UpdateObjectives(ZoneManager.Instance.CurrentZone);
            
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_STARTED,
                OnObjectiveStarted);
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER,
                OnObjectiveOver);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnloaded);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_STARTED,
                OnObjectiveStarted);
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER,
                OnObjectiveOver);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnZoneUnloaded);
        }

        private void ShowTimerDisplay()
        {
            m_isDisplayActive = true;

            // The third argument is true, so the state changes immediately.
            m_dispatcher.Dispatch((UIEventMask)State.ShowTimer, true, true);
        }

        private void HideTimerDisplay()
        {
            m_isDisplayActive = false;
            
            m_dispatcher.Dispatch((UIEventMask)State.ShowTimer, false, true);
        }

        void OnZoneLoaded(Zone currentZone)
        {
            // Hiding first clears a timer from the previous zone, and UpdateObjectives may show it
            // again.
            HideTimerDisplay();
            UpdateObjectives(currentZone);
        }

        private void OnZoneUnloaded(Zone currentZone)
        {
            HideTimerDisplay();
        }

        private void UpdateObjectives(Zone currentZone)
        {
            // always check if we are already in some objectives which should be active in this zone
            var activeObjectives = GameData.Instance.MissionState.ActiveMission?.ActiveObjectives;
            if (activeObjectives != null)
            {
                foreach (var activeObjective in activeObjectives)
                {
                    // Each active objective is wrapped in a new event object, and that new object
                    // becomes the stored current one when it qualifies.
                    OnObjectiveStarted(new MissionObjectiveEventData(activeObjective.MissionObjectiveData, activeObjective.ConfigNode));
                }
            }
        }

        private void OnObjectiveStarted(MissionObjectiveEventData eventData)
        {
            var config = eventData.Node.Value;
            var data = eventData.Data;
            
            // side quests cannot have active timer UI (they are shown as quest objectives)
            if(config.IsTimed && config.TimerDisplay != TimerDisplayMode.Hidden)
            {
                // With several qualifying objectives, each call overwrites this field, so the last
                // one started wins.
                m_currentObjEventData = eventData;
                ShowTimerDisplay();

                // `data.TimerData` was not set yet
                m_promptText.Set(config.GetTimerPromptString());
                m_timerText.Set(data.GetTimerTextString());
            }
        }  
        
        private void OnObjectiveOver(MissionObjectiveEventData eventData)
        {
            // Player is probably always following the same objective that's why we
            // always just pass specific objective
            // just in case preventing different objectives synchronous execution
            if(m_isDisplayActive && m_currentObjEventData == eventData)
            {
                HideTimerDisplay();
            }
        }
        
        private void LateUpdate()
        {
            // The display is turned on only after m_currentObjEventData is assigned, so the field
            // is set whenever this runs.
            if (m_isDisplayActive)
            {
                m_timerText.Set(m_currentObjEventData.Data.GetTimerTextString());
            }
        }
    }
}
