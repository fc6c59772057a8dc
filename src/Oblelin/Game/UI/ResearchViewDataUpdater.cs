/*
 * Keeps a bound ResearchViewData current. Setting data subscribes to that research's state-change
 * event, scoped to its config, and to money changes, and releasing data removes the same two
 * listeners. Either event refreshes the data and pushes it again to its receivers.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.Economy;
using static Oblelin.Game.BaseCamp.Economy.MoneyEvents;
using Oblelin.Game.Research;

using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Updates the given <see cref="ResearchViewData"/>.
    /// </summary>
    public class ResearchViewDataUpdater : DataReceiver<ResearchViewData>
    {
        /// <summary>
        /// Passed to the broadcast setup as its second flag on every refresh.
        /// </summary>
        [SerializeField] private bool m_updateTooltip;
        protected override void OnDataRelease(ResearchViewData data)
        {
            EventBus.WithContext(data.Config).RemoveListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnStateChanged);
            EventBus.RemoveListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
        }

        protected override void OnDataSet(ResearchViewData data)
        {
            EventBus.WithContext(data.Config).AddListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnStateChanged);
            EventBus.AddListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
        }

        private void OnStateChanged()
        {
            DispatchChange();
        }

        private void OnMoneyChanged(MoneyChangeEvent evt)
        {
            DispatchChange();
        }

        private void DispatchChange()
        {
            // RefreshState runs first so the broadcast carries the recomputed state and
            // estimation.
            Data.RefreshState();
            this.ISetup(Data, Engine.UI.SetupParameter.Broadcast(false, m_updateTooltip));
        }
    }
}
