/*
 * Fills a research tooltip from its view data: one cost entry per required item, a money indicator
 * shown only when the research costs something, and a control hint chosen by research state. While
 * data is set, it listens for research state and money changes. Each event refreshes the data,
 * sets up the child widgets again and recomputes the hint. The listeners are removed when the data
 * is released.
 */
using Oblelin.Engine;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Engine.UI;
using Oblelin.Game.Storage;
using Unity.Collections;
using Oblelin.Game.Research;
using Oblelin.Game.BaseCamp.Economy;
using static Oblelin.Game.BaseCamp.Economy.MoneyEvents;
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchTooltipUI : DataWidget<ResearchViewData>
    {
        #region Serialized Fields
        [SerializeField] Option<ControlTipUI> m_controlTip;
        [SerializeField] ListView m_itemList;
        [SerializeField] ItemCostUI m_costItemPrefab;
        [SerializeField] UnityEngine.GameObject m_money;
        #endregion


        #region Methods
        /// <summary>
        /// Runs each time new data is assigned. The item list is cleared first so entries from the
        /// previous research do not remain.
        /// </summary>
        protected override void OnDataSet(ResearchViewData data)
        {
            var items = data.Config.RequiredItems;

            if (m_itemList != null)
            {
                m_itemList.Clear();
                var warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
                foreach (var costItem in items)
                {
                    var costUI = m_itemList.Add<ItemCostUI>(m_costItemPrefab);
                    costUI.Setup(costItem);
                }
            }

            // The money object is shown only when the cost computed for this config and science
            // lab is nonzero. A missing money object is skipped by the null-conditional call.
            m_money?.SetActive(ResearchHelper.GetResearchCost(Data.Config, Data.ScienceLab) != 0 ? true : false);
            EventBus.AddListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnResearchStateChanged);
            // These two registrations are undone in OnDataRelease. Each set of data must be
            // released before the next is set, or the handlers would be registered twice.
            EventBus.AddListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
            RefreshState();
        }

        protected override void OnDataRelease(ResearchViewData data)
        {
            EventBus.RemoveListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
            EventBus.RemoveListener(ResearchEvents.ON_RESEARCH_STATE_CHANGED, OnResearchStateChanged);
        }

        void OnResearchStateChanged() {
            Data.RefreshState();
            this.ISetupChildren(Data, false, this);
            RefreshState();
        }
        
        /// <summary>
        /// Money changes can change whether the research is affordable, so the tooltip takes the
        /// same refresh path as a state change.
        /// </summary>
        void OnMoneyChanged(MoneyChangeEvent evt)
        {
            Data.RefreshState();
            this.ISetupChildren(Data, false, this);
            RefreshState();
        }

        /// <summary>
        /// Picks the hint from the state flags. Not started gives hold-to-start. Started, queued
        /// and not done gives click-to-pause. Started but not queued and not done gives
        /// click-to-continue. When Done is set, no branch matches and the binding is left
        /// unchanged.
        /// </summary>
        void RefreshState() {
            var isStarted = Data.State.HasFlag(ResearchState.Started);
            var isQueued = Data.State.HasFlag(ResearchState.Queued);
            var isDone = Data.State.HasFlag(ResearchState.Done);
            // The control tip's shown state follows Data.Interactable.
            var controlTipUI = m_controlTip.WithState(Data.Interactable);

            if (!isStarted)
            {
                controlTipUI.SetInputBinding(InputManager.UI.HoldLeftClick, I2.Loc.ScriptLocalization.UI.ui_research_control_startResearch, true);
            }
            else if (isStarted && isQueued && !isDone)
            {
                controlTipUI.SetInputBinding(InputManager.UI.LeftClick, I2.Loc.ScriptLocalization.UI.ui_research_control_pauseResearch, false);
            }
            else if (isStarted && !isDone)
            {
                controlTipUI.SetInputBinding(InputManager.UI.LeftClick, I2.Loc.ScriptLocalization.UI.ui_research_control_continueResearch, false);
            }   
        }
        #endregion
    }
}
