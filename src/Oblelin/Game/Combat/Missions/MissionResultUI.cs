/*
 * End-of-mission result screen. Setup writes the mission name into both the success and failure
 * labels, dispatches a custom success flag through the UI event dispatcher and passes the data to
 * each attached view; OnShowBegin dispatches that flag again and raises StartScreen. While the
 * screen is shown, any key leaves to the world map. KeepPlaying instead pauses time until
 * OnKeepPlayingButtonClicked restores it and then either closes the screen or runs the stored
 * callback.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Sirenix.OdinInspector;
using System;
using TMPro;
using UnityEngine;
using InputSystem = UnityEngine.InputSystem;
using InputAction = UnityEngine.InputSystem.InputAction;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.Sound;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionResultUI : UIScreen, IUICustomEventProvider
    {
        [SerializeField] private DataReceiver<MissionData>[] m_missionViews;
        [SerializeField] private TextMeshProUGUI m_missionNameSuccess;
        [SerializeField] private TextMeshProUGUI m_missionNameFail;
        private MissionData m_missionData;

        /// <summary>
        /// Reports the private MissionResultState enum as this screen's additional event type.
        /// </summary>
        public Type AdditionalEvents => typeof(MissionResultState);

        /// <summary>
        /// Each value is a single bit and is cast to UIEventMask when dispatched.
        /// </summary>
        private enum MissionResultState : int
        {
            IsMissionSuccess = 1 << 20,
            StartScreen = 1 << 21
        }

        private Action m_onKeepPlaying;
        /// <summary>
        /// Starts at 1, so a restore without a prior KeepPlaying call sets normal speed.
        /// </summary>
        private float m_timeScaleBeforeKeepPlaying = 1f;

        public void Setup(MissionData missionData)
        {
            m_missionData = missionData;

            m_missionNameSuccess.text = missionData.Config.Name;
            m_missionNameFail.text = missionData.Config.Name;

            bool isMissionSuccess = m_missionData.MissionStatus == MissionStatus.Complete;
            // True only for MissionStatus.Complete; every other status dispatches false.
            m_dispatcher.Dispatch((UIEventMask)MissionResultState.IsMissionSuccess, isMissionSuccess);
            m_missionViews.Setup(m_missionData);
        }

        public void KeepPlaying(Action onKeepPlaying)
        {
            m_onKeepPlaying = onKeepPlaying;
            // Forces the success state whatever the mission status, and saves the current time
            // scale before pausing at 0 so it can be put back later.
            m_dispatcher.Dispatch((UIEventMask)MissionResultState.IsMissionSuccess, true);
            m_timeScaleBeforeKeepPlaying = Time.timeScale;
            Time.timeScale = 0;
        }
        
        public void OnKeepPlayingButtonClicked(bool keepPlaying)
        {
            // Time is restored for both answers, before the screen closes or the callback runs.
            Time.timeScale = m_timeScaleBeforeKeepPlaying;
            if (keepPlaying)
            {
                UIManager.Instance.PopScreen();
            }
            else
            {
                m_onKeepPlaying?.Invoke();
            }
        }
        
        /// <summary>
        /// Empty override, so cancel input triggers nothing on this screen.
        /// </summary>
        protected override void OnCancel()
        {

        }
        
        public void OnLeaveButtonClicked(InputAction.CallbackContext context)
        {
            // Input that arrives during a screen transition is dropped.
            if (UIManager.Instance.IsBusy)
            {
                return;
            }

            // The mission end flow starts with the stored data once the world map is set, and the
            // zone is unloaded only when the SetScreen task continues.
            UIManager.Instance.SetScreen<WorldMapUI>(TransitionType.HideInstant, (worldMapUI) => worldMapUI.StartMissionEndFlow(m_missionData))
                             .UnityContinueWith(() => 
                             { 
                                 Oblelin.Engine.Singleton<Oblelin.Engine.ZoneManagement.ZoneManager>.Instance.UnloadZone();
                             });
            
        }
        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // Null until Setup has run, in which case only StartScreen is raised.
            if (m_missionData != null)
            {
                bool isMissionSuccess = m_missionData.MissionStatus == MissionStatus.Complete;
                m_dispatcher.Dispatch((UIEventMask)MissionResultState.IsMissionSuccess, isMissionSuccess);
            }
            m_dispatcher.Dispatch((UIEventMask)MissionResultState.StartScreen, true);
        }

        protected override void OnShown()
        {
            // Any key press leaves the screen; OnHidden removes the handler, so it fires only
            // while this screen is visible.
            InputManager.UI.AnyKey.performed += OnLeaveButtonClicked;
        }

        protected override void OnHidden()
        {
            InputManager.UI.AnyKey.performed -= OnLeaveButtonClicked;
            m_dispatcher.Dispatch((UIEventMask)MissionResultState.StartScreen, false);
        }
    }
}
