/*
 * Listens for feedback events while enabled and shows one of three widgets. These are a
 * confirmation after a submit, a forward widget when the connection check failed, or a countdown
 * of the time left before another submit is allowed. Each display ends by clearing the matching
 * static flag on FeedbackUI, which lets that kind of notification be dispatched again.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using System.Threading.Tasks;
using UnityEngine;
using TMPro;

namespace Oblelin.Game.UI
{
    public class FeedbackNotification : MonoBehaviour
    {
        [SerializeField] private UIWidget m_notificationWidget;
        [SerializeField] private UIWidget m_forwardFeedBackWidget;
        [SerializeField] private UIWidget m_timeLeftBetweenTwoSubmits;
        [SerializeField] private TMP_Text m_timeLeftBetwennTwoSubmitText;
        [SerializeField] private TextTarget m_minutes = default;
        [SerializeField] private TextTarget m_seconds = default;
        private struct FormatTime
        {
            public string seconds;
            public string minutes;
        }
        private FormatTime m_formatTime;

        #region MonoBehaviour Lifecycle

        private void OnEnable()
        {
            EventBus.AddListener<FeedbackNotify>(UIEvents.FEEDBACK_SUBMITTED, OnFeedbackSubmitted);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<FeedbackNotify>(UIEvents.FEEDBACK_SUBMITTED, OnFeedbackSubmitted);
        }

        private void OnFeedbackSubmitted(FeedbackNotify feedbackNotify)
        {
            // The async display is started without being awaited, and its exceptions go through
            // UnityDebugCatch.
            ShowNotification(feedbackNotify).UnityDebugCatch<System.Exception>();
        }

        #endregion

        private async Task ShowNotification(FeedbackNotify feedbackNotify)
        {
            // Backward means a submit happened. Forward with time -1 means the connection check
            // failed. Any other Forward goes to the countdown branch.
            var widget = feedbackNotify.state == FeedBackUINotifyState.Backward ? m_notificationWidget :
                         feedbackNotify.state == FeedBackUINotifyState.Forward && feedbackNotify.time == -1 ? m_forwardFeedBackWidget : null;
            if (widget)
            {
                await widget.Show();
                // Single-shot widgets stay visible for 5 seconds.
                await UITaskUtils.SecondsDelay(5);
                await widget.Hide();
                if (feedbackNotify.state == FeedBackUINotifyState.Backward)
                    FeedbackUI.m_isNotificationInvokedTwiceInProcess = false;
                else
                    FeedbackUI.m_isSubmitNotificationInvokedTwiceInProcess = false;
            }
            else
            {
                await m_timeLeftBetweenTwoSubmits.Show();
                // Decrementing first lets the increment at the top of the loop show the original
                // time on the first pass. The loop shows at most five ticks, one second apart, and
                // stops early once both fields read 00.
                feedbackNotify.time -= 1;
                for (int i = 0; i < 5; i++)
                {
                    feedbackNotify.time++;
                    ChangeText(feedbackNotify);
                    await UITaskUtils.SecondsDelay(1);
                    if (m_formatTime.minutes == "00" && m_formatTime.seconds == "00")
                    {
                        break;
                    }
                }
                await m_timeLeftBetweenTwoSubmits.Hide();
                FeedbackUI.m_isSubmitNotificationInvokedTwiceInProcess = false;
            }
        }

        private void ChangeText(FeedbackNotify feedbackNotify)
        {
            var formatTime = TransferLeftTimeFormat(feedbackNotify.time);
            m_minutes.Set(formatTime.minutes);
            m_seconds.Set(formatTime.seconds);
        }

        /// <summary>
        /// Seconds left equals SUBMIT_TIME - time + LastSubmit, truncated to an int. Example:
        /// LastSubmit 100 and time 130 give 30, shown as 00 and 30. A value of 75 would show as 01
        /// and 15.
        /// </summary>
        private FormatTime TransferLeftTimeFormat(float time)
        {
            int secondsLeft = (int)(FeedbackUI.SUBMIT_TIME - time + FeedbackUI.LastSubmit);
            int seconds = secondsLeft % 60;
            int minutes = secondsLeft / 60;
            // Values below 10 get a leading zero. The struct field is overwritten and a copy is
            // returned, and the 00 check in ShowNotification reads that field.
            m_formatTime.minutes = minutes < 10 ? string.Format("0{0}", minutes) : minutes.ToString();
            m_formatTime.seconds = seconds < 10 ? string.Format("0{0}", seconds) : seconds.ToString();
            return m_formatTime;
        }
    }
}
