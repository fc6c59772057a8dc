/*
 * Shows a timed popup for a newly added quest once the general input map is enabled and the main
 * HUD is the current screen. While the popup is up, the TrackNewQuest input calls the supplied
 * callback and cuts the display timer short. Each call cancels the previous notification and waits
 * for it to stop first, so only the newest one proceeds. Setting data fills the quest name and
 * maps the quest's status onto the dispatcher state.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public class NewQuestNotificationUI : DataWidget<QuestData>, IUIEnumEventProvider<QuestStatus>
    {
        [SerializeField]
        private TextTarget m_newQuestNameParam;

        [SerializeField]
        private TextTarget m_trackControlTextParam;

        [SerializeField, Header("show duration")]
        private float m_tempShowDuration = 3f;

        /// <summary>
        /// Starts as the shared empty scope, so the first call has something to lock on and cancel.
        /// </summary>
        private IUIProcess m_currentNotification = UICancellationScope.Empty;

        public async Task ShowNotification(QuestData questData, Action<QuestData> track)
        {
            using var process = new UICancellationScope();
            IUIProcess cache;
            // The new process becomes current before the old one is awaited, so a third call
            // cancels this one and not the one already being replaced.
            lock (m_currentNotification)
            {
                cache = m_currentNotification;
                m_currentNotification = process;
            }
            await cache.CancelWait();

            await SetVisibility(false, true, process.Token);

            // Polls both conditions; if a newer notification cancels process.Token, the wait ends
            // early.
            await UITaskUtils.WaitUntil(() =>
            {
                return InputManager.General.enabled && UIManager.IsCurrent<MainHUD>();
            }, process.Token);

            Setup(questData);

            // Created from process.Token, so a newer notification also stops the delay; Handler
            // cancels only this scope, which ends the delay while Hide still runs on
            // process.Token.
            using var trackedScope = new UICancellationScope(process.Token);
            void Handler(InputAction.CallbackContext ctx)
            {
                // Only the performed phase counts, so each press calls track once.
                if (!ctx.performed)
                {
                    return;
                }
                trackedScope.Cancel();
                track(questData);
            }

            InputManager.General.TrackNewQuest.performed += Handler;
            await Show(process.Token);
            // Shows for m_tempShowDuration seconds (3 by default) unless the track input or a
            // newer notification ends the wait.
            await UITaskUtils.SecondsDelay(m_tempShowDuration, trackedScope.Token);
            await Hide(process.Token);
            // A cancelled show, delay or hide ends early rather than throwing, so this line always
            // runs and the handler is unsubscribed.
            InputManager.General.TrackNewQuest.performed -= Handler;
        }

        protected override void OnDataSet(QuestData data)
        {
            // Null data leaves the name text and the state unchanged.
            if (data != null)
            {
                if (string.IsNullOrEmpty(data.QuestConfig.QuestNameLoc.mTerm))
                {
                    m_newQuestNameParam.Set($"quest {data.QuestConfig.name} need to setup loc key");
                }
                else
                {
                    m_newQuestNameParam.Set(data.QuestConfig.QuestNameLoc);
                }

                // Maps the quest's status onto the dispatcher's enum state.
                m_dispatcher.SetState(data.QuestStatus);
            }
        }

        protected override void OnDataRelease(QuestData data)
        {
        }

        private void OnEnable()
        {
            // The binding text is read on each enable, so a rebinding appears after the next
            // enable.
            m_trackControlTextParam.Set(InputManager.General.TrackNewQuest.GetBindingDisplayString());
        }
    }
}
