/*
 * Shows a production queue's daily points: points generated per day, points used and points
 * remaining. It also binds a tooltip to the queue's building entity while data is attached, and
 * clears the binding on release.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class ProductionQueuePointView : ViewUI<ProductionViewData.Queue>
    {
        [SerializeField] private TextTarget m_dailyProductionNumberText;
        [SerializeField] private TextTarget m_usedProductionNumberText;
        [SerializeField] private TextTarget m_remainingProductionNumberText;
        [SerializeField] private TooltipElement m_craftPointTooltip;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_dailyProductionNumberText.Set(Data.DailyProduction);

            m_usedProductionNumberText.Set(Data.DailyUsedProduction);
            // Clamped so that a negative remainder is shown as 0.
            m_remainingProductionNumberText.Set(Mathf.Max(0, Data.DailyRemainingProduction));
        }

        protected override void OnDataSet(ProductionViewData.Queue data)
        {
            base.OnDataSet(data);
            // The tooltip is optional, so this uses Unity's null check on the object.
            if(m_craftPointTooltip)
            {
                // The lambda reads Data.Building each time the tooltip is built, not when it is
                // bound.
                m_craftPointTooltip.SetBinder(tooltipObject => tooltipObject.ISetup(Data.Building));
            }
        }

        protected override void OnDataRelease(ProductionViewData.Queue data)
        {
            base.OnDataRelease(data);
            if (m_craftPointTooltip)
            {
                // Removes the binder set in OnDataSet, so the tooltip no longer builds from the
                // released queue.
                m_craftPointTooltip.SetBinder(null);
            }
        }
    }
}
