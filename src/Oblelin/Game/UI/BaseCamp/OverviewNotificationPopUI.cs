/*
 * Popup form of an overview notification entry: when data is assigned, it fills the info text from
 * the entry's text pack and sets the dispatcher state to the entry's notification level.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class OverviewNotificationPopUI : NotificationPopupElement<OverviewNotificationEntry>, IUIEnumEventProvider<BaseOverviewNotificationLevel>
    {
        [SerializeField] private TextTarget m_infoText;

        protected override void OnDataSet(OverviewNotificationEntry data)
        {
            // Text info
            m_infoText.Set(data.InfoTextPack);

            // Update color gradient
            var state = data.NotificationLevel;
            m_dispatcher.SetState(state, false);
        }

        /// <summary>
        /// Releasing the data needs no cleanup, since nothing is subscribed or allocated in
        /// OnDataSet.
        /// </summary>
        protected override void OnDataRelease(OverviewNotificationEntry data)
        {
        }
    }
}
