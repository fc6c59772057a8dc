/*
 * Plays a show, stay and hide sequence each time Play is called, and a newer Play cancels the
 * running one through the m_process handle.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    /*
     * It will be shown automatically, do not call show manually
     * just call play
     */
    public class AutoNotificationWidget : UIWidget
    {
        [SerializeField] private float m_stayTime = 0;

        private IUIProcess m_process = UICancellationScope.Empty;

        public void Play()
        {
            PlayTask().UnityDebugCatch<Exception>();
        }

        public void Cancel()
        {
            m_process.Cancel();
        }

        /// <summary>
        /// Publishes its own scope before awaiting the old one's cancellation, so a Play or Cancel
        /// during that wait hits this run, and the token check below then ends it.
        /// </summary>
        async Task PlayTask()
        {
            var previous = m_process;
            using var scope = new UICancellationScope();

            m_process = scope;
            await previous.CancelWait();

            if (scope.Token.IsCancellationRequested)
            {
                return;
            }

            HideInstant();
            await Show(scope.Token);

            await UITaskUtils.SecondsDelay(m_stayTime, scope.Token);

            await this.Hide(scope.Token);
        }
    }
}
