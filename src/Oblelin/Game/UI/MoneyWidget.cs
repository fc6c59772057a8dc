/*
 * Shows the player's current money and animates a change notification whenever a money-changed
 * event arrives on the event bus while the widget is enabled. Each notification swaps its own
 * cancellation scope into m_changeWidgetProcess and waits for the previous process to cancel, so a
 * newer change takes over from an older one. It then shows and hides the change widget and finally
 * reloads the amount from MoneyHelper. On enable, the tooltip is bound only if the turn report
 * currently holds income data.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.Economy;
using static Oblelin.Game.BaseCamp.Economy.MoneyEvents;
using Oblelin.Game.TurnReport;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MoneyWidget : UIWidget
    {
        [SerializeField]
        NumberTarget m_currencyText;

        [SerializeField]
        UIWidget m_currencyChangeWidget;

        [SerializeField]
        ValueComparisonView m_changeCurrencyText;

        IUIProcess m_changeWidgetProcess = UICancellationScope.Empty;

        [SerializeField]
        private TooltipElement m_tooltipElement;

        void RefreshMoneyText()
        {
            m_currencyText.Set(MoneyHelper.CurrentMoney);
        }

        void OnMoneyChanged(MoneyChangeEvent moneyChange)
        {
            DOChangeNotification(moneyChange);
        }

        /// <summary>
        /// Losses update the main number before the delta popup shows, and gains only after it
        /// hides. For example, Prev 100 and Next 70 give a delta of -30 and display 70 at once.
        /// Prev 100 and Next 150 keep 100 visible until the popup is hidden.
        /// </summary>
        async Task DOChangeNotification(MoneyChangeEvent moneyChange)
        {
            var delta = (long)(moneyChange.Next - moneyChange.Prev);
            var scope = new UICancellationScope();
            try
            {
                IUIProcess waitTask;
                lock ( m_changeWidgetProcess )
                {
                    waitTask = m_changeWidgetProcess;
                    m_changeWidgetProcess = scope;
                }
                await waitTask.CancelWait();
                m_changeCurrencyText.Setup(delta);
                if ( delta < 0 )
                {
                    m_currencyText.Set(moneyChange.Next);
                }

                await m_currencyChangeWidget.Show(scope.Token);
                await m_currencyChangeWidget.Hide(scope.Token);
                if ( delta >= 0 )
                {
                    m_currencyText.Set(moneyChange.Next);
                }
                // After the animation the number is re-read from MoneyHelper rather than taken
                // from the event.
                OnChangeTextHidden();
            }
            finally
            {
                scope.Dispose();
            }
        }

        void OnChangeTextHidden()
        {
            RefreshMoneyText();
        }

        private void OnEnable()
        {
            // The delta popup starts hidden and the amount is refreshed, because changes made
            // while the widget was disabled were not received.
            m_currencyChangeWidget.HideInstant();

            RefreshMoneyText();
            EventBus.AddListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);

            if ( Singleton<TurnReportManager>.Instance.TryGetData<TurnReportIncomeData>( out var data ) )
            {
                m_tooltipElement.SetBinder( go =>
                {
                    go.ISetup( data );
                } );
            }
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
        }
    }
}
