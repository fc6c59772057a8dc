/*
 * A pause screen: opening it stops game time and posts the pause sound, and closing it restores
 * time scale 1 and posts the resume sound. On open it tells its dispatcher, through a custom event
 * flag, whether a mission is active. Its public methods resume the game, leave the active mission
 * as a failure, or open settings or feedback. Quitting and starting a new game both first ask for
 * confirmation through a double-choice popup.
 */
using System;
using System.Threading.Tasks;
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.App;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.SaveLoad;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class PauseMenuUI : UIScreen, IUICustomEventProvider
    {
        private bool m_restarting = false;

        [SerializeField]
        private LocalizedString m_quitGamePopupPrompt;

        [SerializeField]
        private LocalizedString m_newGamePopupPrompt;

        [SerializeField]
        private AK.Wwise.Event m_sfxPauseEvent;

        [SerializeField]
        private AK.Wwise.Event m_sfxResumeEvent;

        /// <summary>
        /// Custom event flag exposed through AdditionalEvents; its value is bit 20 and it is cast
        /// to UIEventMask when dispatched.
        /// </summary>
        private enum State
        {
            InMission = 1 << 20,
        }

        private static readonly Type _additionalEvents = typeof(State);

        public Type AdditionalEvents => _additionalEvents;

        protected override void OnOpen()
        {
            base.OnOpen();
            Time.timeScale = 0f;
            m_sfxPauseEvent.Post(gameObject);

            var missionData = GameData.Instance.MissionState.ActiveMission;
            // The InMission flag is dispatched as true only when an active mission exists.
            m_dispatcher.Dispatch(
                (UIEventMask)State.InMission,
                missionData != null
            );
        }

        protected override void OnClose()
        {
            base.OnClose();
            Time.timeScale = 1f;
            m_sfxResumeEvent.Post(gameObject);
        }

        /// <summary>
        /// 回到游戏
        /// </summary>
        public void ResumeGame()
        {
            PlayScreenCancelSfx();
            UIManager.Instance.PopScreen(false);
        }

        /// <summary>
        /// 离开任务
        /// </summary>
        public void LeaveMission()
        {
            // Does nothing outside a mission. Otherwise the pause screen is popped before the
            // mission result sequence starts with a failed status.
            if ( GameData.Instance.MissionState.ActiveMission == null ) return;

            UIManager.Instance.PopScreen(false);
            MissionLogic.Instance.StartMissionObjectiveResultSequence(MissionStatus.Fail);
        }
        
        public void Settings()
        {
            UIManager.Instance.Push<SettingOptionsWindowUI>();
        }

        public void FeedBack()
        {
            FeedbackForward.FeedbackCheckForward(FeedbackUIEnterType.ButtonClick);
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void QuitGame()
        {
            var popupWindow = PopupWindowHelper.Instance;
            // The prompt's term is used as the content key, the labels fall back to the dialog
            // defaults, and only confirm has a callback.
            popupWindow.ShowDoubleChoice(m_quitGamePopupPrompt.mTerm, null, null, null, ConfirmQuitGame);
        }

        private void ConfirmQuitGame()
        {
            AppHelper.Quit();
        }

        /// <summary>
        /// 开始新游戏
        /// </summary>
        public void NewGame()
        {
            var popupWindow = PopupWindowHelper.Instance;
            popupWindow.ShowDoubleChoice(m_newGamePopupPrompt.mTerm, null, null, null, ConfirmNewGame);
        }
        
        /// <summary>
        /// m_restarting stops a second confirm from starting another restart while one is running.
        /// </summary>
        private void ConfirmNewGame()
        {
            if ( m_restarting ) return;
            Restart().UnityDebugCatch<Exception>();
        }

        /// <summary>
        /// Clears game state, reinitializes it and switches to the title screen, awaiting each step
        /// in that order before the flag is released.
        /// </summary>
        private async Task Restart()
        {
            m_restarting = true;
            await RestartGameHelper.Clear();
            await RestartGameHelper.Init();
            await UIManager.Instance.SetScreen<TitleMenuUI>();
            m_restarting = false;
        }
    }
}
