/*
 * Shows a building's daily production points as total, used, provided and remaining, taken from an
 * IProductionPointDataProvider. Refresh is subscribed to the provider's OnDataUpdated when data is
 * set and unsubscribed when it is released. The craft-point tooltip is bound and unbound alongside
 * it.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ProductionPointInfoUI : DataWidget<IProductionPointDataProvider>
    {
        [SerializeField] private TextTarget m_totalProductionNumberText;
        [SerializeField] private TextTarget m_currentProductionNumberText;
        [SerializeField] private TextTarget m_providedProductionNumberText;
        [SerializeField] private TextTarget m_leftProductionNumberText;
        [SerializeField] private TooltipElement m_craftPointTooltip;

        protected override void OnDataRelease(IProductionPointDataProvider data)
        {
            if (Data != null)
                Data.OnDataUpdated -= Refresh;

            if (m_craftPointTooltip != null)
                m_craftPointTooltip.SetBinder(null);
        }

        protected override void OnDataSet(IProductionPointDataProvider data)
        {
            if (Data != null)
                Data.OnDataUpdated += Refresh;

            if (m_craftPointTooltip != null)
            {
                // The binder reads Data when the tooltip is built, not when it is bound, so it
                // uses whichever provider is current at that moment.
                m_craftPointTooltip.SetBinder(tooltipObject =>
                {
                    tooltipObject.ISetup(Data.BuildingEntity);
                });
            }
            
            Refresh();
        }

        private void Refresh()
        {
            m_totalProductionNumberText.Set(Data.TotalDailyPoint);
            m_currentProductionNumberText.Set(Data.UsedDailyPoint);

            m_providedProductionNumberText.Set(Data.TotalDailyPoint);
            // Clamped at zero, so total 10 with 12 used shows 0 rather than -2.
            m_leftProductionNumberText.Set(Mathf.Max(0, Data.TotalDailyPoint - Data.UsedDailyPoint));
        }
    }
}
