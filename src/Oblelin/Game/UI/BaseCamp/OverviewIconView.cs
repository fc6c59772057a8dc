/*
 * Shows the notification count for one BaseOverviewNotificationLevel. It reads the current value
 * from BaseOverviewNotificationUI when enabled, then follows that class's static count-change
 * event until disabled. Counts reported for other levels are ignored.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class OverviewIconView : MonoBehaviour, IUIEnumEventProvider<BaseOverviewNotificationLevel>
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        [SerializeField]
        private NumberTarget m_notificationCountText;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        [SerializeField]
        private BaseOverviewNotificationLevel m_selfUILevel;

        private void OnEnable()
        {
            // The dispatcher state is set to this icon's level before the count is shown.
            m_dispatcher.SetState(m_selfUILevel);
            m_notificationCountText.Set(BaseOverviewNotificationUI.GetNotificationCount(m_selfUILevel));
            // The event is static, so it is unsubscribed in OnDisable.
            BaseOverviewNotificationUI.OnNotificationCountChanged += OnNotificationCountChanged;
        }

        private void OnDisable()
        {
            BaseOverviewNotificationUI.OnNotificationCountChanged -= OnNotificationCountChanged;
        }

        private void OnNotificationCountChanged(BaseOverviewNotificationLevel level, int value)
        {
            if (m_selfUILevel == level)
            {
                m_notificationCountText.Set(value);
            }
        }
    }
}
