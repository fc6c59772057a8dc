/*
 * Shows one overview notification entry as a list item: the entry's notification level sets the
 * view's visual state and its text pack fills the info text.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class OverviewNotificationEntryUI : StateView<OverviewNotificationEntry, BaseOverviewNotificationLevel>
    {
        [SerializeField] private TextTarget m_infoText;

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var data = Data;

            // Update color gradient
            var state = data.NotificationLevel;
            // The level enum value is passed straight to the dispatcher as the state to show.
            Dispatcher.SetState(state, false);

            // Text info
            m_infoText.Set(data.InfoTextPack);
        }
    }
}
