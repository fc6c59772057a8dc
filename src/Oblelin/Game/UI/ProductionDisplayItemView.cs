/*
 * Shows one item quantity for a production. The item depends on the recycle type: Salvage and
 * ProduceElectricity show the first required item, and anything else shows the first result item.
 * That quantity is multiplied by the production's unit count. It can then be cut down to the share
 * already produced before it is passed to the result item view.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ProductionDisplayItemView : ViewUI<ProductionViewData>
    {
        [SerializeField] private ViewUI<ItemQuantity> m_resultItem;
        [SerializeField] private bool m_showProduced;
        [SerializeField] private bool m_useNextDayProgress;
        [SerializeField] private bool m_showProgressed;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var recycleType = ProductionHelper.GetRecycleType(Data.Entity);
            ItemQuantity outputData = recycleType switch
            {
                RecycleType.Salvage => Data.Config.RequiredItems[0],
                RecycleType.ProduceElectricity => Data.Config.RequiredItems[0],
                _ => Data.Config.ResultItems.Count > 0 ? Data.Config.FirstResultItem : ItemQuantity.Empty,
            };

            // With no result items there is nothing to show, so the error is logged and the result
            // view keeps its previous content.
            if (outputData == ItemQuantity.Empty)
            {
                Debug.LogError($"Could not retrieve output for production {Data.Entity}({Data.Config}, {recycleType?.ToString() ?? "Standard"})");
                return;
            }

            outputData.Quantity *= Data.ProduceAmount;
            
            if (m_showProduced)
            {
                // Example: quantity 3 and ProduceAmount 4 give 12. At progress 0.3 that is 3.6,
                // which shows as 3, or as 4 when m_showProgressed rounds up. The next-day path
                // always rounds down.
                outputData.Quantity = m_useNextDayProgress ? Mathf.FloorToInt(outputData.Quantity * Data.NormalizedNextDayProgress) : Mathf.FloorToInt(m_showProgressed ? Mathf.CeilToInt(outputData.Quantity * Data.NormalizedCurrentProgress) : Mathf.FloorToInt(outputData.Quantity * Data.NormalizedCurrentProgress));
            }

            m_resultItem.Setup(outputData, process, instant, cancellationToken);
        }
    }
}
