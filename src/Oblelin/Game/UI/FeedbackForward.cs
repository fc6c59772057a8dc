/*
 * Decides what happens when feedback is requested. It probes the external feedback endpoint with
 * an HTTP OPTIONS request, then either opens the feedback screen or dispatches a notification. The
 * probe result is kept in a static field that Check reads once the request task completes. Check
 * also records the connection type on FeedbackUI, which gates later uploads. The cooldown compares
 * unscaled time with FeedbackUI.LastSubmit, and a static flag that FeedbackNotification clears
 * limits notifications to one at a time.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Http;
using Oblelin.Engine.Events;
using System.Threading.Tasks;
using Oblelin.Engine;

namespace Oblelin.Game.UI
{
    public class FeedbackForward
    {
        private static HttpClient m_httpClient = new HttpClient();
        private static HttpResponseMessage m_responseInternal = null;
        private static HttpResponseMessage m_responseExternal = null;
        private static FeedbackUIEnterType m_enterType = FeedbackUIEnterType.ShortCut;
        private static FeedbackNotify m_feedbackNotify = new FeedbackNotify();
        private const string ExternalNet = "http://feedback.example/receive";

        public static void FeedbackCheckForward(FeedbackUIEnterType enterType)
        {
            m_enterType = enterType;
            // Check runs as a continuation after the OPTIONS request finishes, so it sees the
            // response stored by OptionsAsync.
            OptionsAsync(m_httpClient).UnityContinueWith(Check);
        }

        public static void Check()
        {
            if (m_responseExternal == null)  //No internet
            {
                return;
            }
            // Nothing opens or notifies while a double choice window is the current screen.
            if (UIManager.IsCurrent<DoubleChoiceWindow>())
            {
                return;
            }

          
            if (m_responseExternal.StatusCode == System.Net.HttpStatusCode.OK)
            {
                FeedbackUI.CurrentNetworkType = NetworkConnectionType.ExternalNetConnection;
            }
            else
            {
                FeedbackUI.CurrentNetworkType = NetworkConnectionType.NoConnection;
            }

            if (m_responseExternal.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Unscaled time is used because the feedback screen sets timeScale to 0. Example:
                // with LastSubmit 100 and SUBMIT_TIME 60, the screen can open again from time 160.
                // At time 130 a countdown notification is sent instead.
                if (Time.unscaledTime - FeedbackUI.LastSubmit >= FeedbackUI.SUBMIT_TIME)
                {
                    ShowFeedbackUI();
                }
                else
                {
                    DispatchMessage(FeedBackUINotifyState.Forward, Time.unscaledTime);
                }
            }
            else
            {
                // A time of -1 tells FeedbackNotification to show its forward widget rather than
                // the countdown.
                DispatchMessage(FeedBackUINotifyState.Forward, -1);
            }
        }

        private static async Task OptionsAsync(HttpClient client)
        {
            var request = new HttpRequestMessage(HttpMethod.Options, ExternalNet);
            using (request)
            {
                m_responseExternal = await client.SendAsync(request);
            }
        }

        private static void ShowFeedbackUI()
        {
            // Skips when the UI manager is busy or feedback is already the current screen, so
            // repeated requests do not stack screens.
            if (MonoSingleton<UIManager>.Instance.IsBusy || UIManager.IsCurrent<FeedbackUI>())
            {
                return;
            }

            // The pause menu is popped first, and the feedback screen is pushed only after that
            // pop completes.
            if (UIManager.IsCurrent<PauseMenuUI>())
            {
                MonoSingleton<UIManager>.Instance.PopScreen(true).UnityContinueWith(() =>
                {
                    MonoSingleton<UIManager>.Instance.Push<FeedbackUI>(TransitionType.DontHide);
                });
            }
            else
            {
                MonoSingleton<UIManager>.Instance.Push<FeedbackUI>(false);
            }
        }

        private static void DispatchMessage(FeedBackUINotifyState state, float time)
        {
            // The flag allows one notification in flight. It is set after dispatch and cleared by
            // FeedbackNotification once its widget hides, and further calls are dropped until
            // then.
            if (FeedbackUI.m_isSubmitNotificationInvokedTwiceInProcess)
            {
                return;
            }

            // The same FeedbackNotify instance is reused and mutated for each dispatch.
            m_feedbackNotify.state = state;
            m_feedbackNotify.time = time;
            EventBus.Dispatch(UIEvents.FEEDBACK_SUBMITTED, m_feedbackNotify);
            FeedbackUI.LastForwardCheck = Time.unscaledTime;
            FeedbackUI.m_isSubmitNotificationInvokedTwiceInProcess = true;
        }
    }
}
