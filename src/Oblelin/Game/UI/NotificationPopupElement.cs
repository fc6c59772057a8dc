/*
 * Base widget for timed pop-ups. Once shown, it waits m_stayTime seconds and then raises
 * OnNotificationEnd unless it is cancelled or restarted first. Each Play opens a new cancellation
 * scope, cancels the previous run and awaits its end before the delay starts, so only the latest
 * run can raise the event.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public abstract class NotificationPopupElement<TData> : DataWidget<TData>
    {
        [SerializeField] private float m_stayTime;

        /// <summary>
        /// Starts as the empty scope, so the first Play has a previous process to cancel and await.
        /// </summary>
        private IUIProcess m_process = UICancellationScope.Empty;

        public event Action<NotificationPopupElement<TData>> OnNotificationEnd;

        protected override void OnShown()
        {
            base.OnShown();
            Play();
        }

        public void Cancel()
        {
            m_process.Cancel();
        }

        public void Play()
        {
            PlayTask(m_stayTime).UnityDebugCatch<Exception>();
        }

        private async Task PlayTask(float time)
        {
            var previous = m_process;
            using var scope = new UICancellationScope();
            m_process = scope;
            await previous.CancelWait();

            if(scope.Token.IsCancellationRequested)
                return;
            await UITaskUtils.SecondsDelay(time, scope.Token);
            if(!scope.Token.IsCancellationRequested)
                OnNotificationEnd?.Invoke(this);
        }
    }
}
