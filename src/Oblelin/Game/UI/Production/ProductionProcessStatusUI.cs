/*
 * Draws one queued production entry as its result item, four layered progress fills, a chunk bar
 * with one slot per unit, and a lazily built recipe tooltip. All values come from the bound
 * ProductionDataPack; the building Entity is passed through to the tooltip. The ProductionType
 * field picks how recycler recipes show their item, in the same way as ProductionItemTooltip.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class ProductionProcessStatusUI : ViewUI<(ProductionDataPack, Entity)>
    {
        [SerializeField]
        private DataReceiver<ItemQuantity> m_resultItem;
        [Header("progress bar")]
        [SerializeField]
        private UIFiller m_currentProcessFill;
        [SerializeField]
        private UIFiller m_progressArrowFill;
        [SerializeField]
        private UIFiller m_dailyAddFill;
        [SerializeField]
        private UIFiller m_boostProcessFill;
        [SerializeField]
        private SimpleProgressBar m_tempChunkBar;
        [SerializeField]
        private TooltipElement m_resultItemTooltip;
        [SerializeField]
        private ProductionType m_productionType;

        /// <summary>
        /// Shared by the tooltip and the recipe selector to choose item and cost display rules.
        /// </summary>
        public enum ProductionType
        {
            Crafting,
            Canteen,
            Recycler,
            Farmhouse
        }

        /// <summary>
        /// Entries without a queued config are treated as invalid data.
        /// </summary>
        protected override bool IsValid((ProductionDataPack, Entity) data)
        {
            return data.Item1.QueuedProductionConfig != null;
        }

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            ProductionConfig productionConfig = Data.Item1.QueuedProductionConfig;
            uint require = Data.Item1.UnitPointRequired;
            uint amount = Data.Item1.ProduceAmount;
            // Total points for the whole entry. Example: 10 per unit and 3 units give 30.
            uint total = require * amount;

            uint workerPoints = Data.Item1.CurrentProductionPoint;
            uint boostPoint = Data.Item1.BoostPoint;
            uint dailyAddPoint = Data.Item1.DailyAddPoint;

            if (m_productionType == ProductionType.Recycler && RecyclerHelper.CanRecycle(productionConfig))
            {
                if (productionConfig.CanBeDisassembled)
                {
                    m_resultItem.Setup(productionConfig.FirstResultItem * amount);
                }
                else
                {
                    m_resultItem.Setup(productionConfig.RequiredItems[0] * amount);
                }
            }
            else if (productionConfig.HasResultItems)
            {
                m_resultItem.Setup(productionConfig.FirstResultItem * amount);
            }

            // With the example total of 30, worker 12, daily 3 and boost 6, the fills are 0.4 for
            // current, 0.6 for current plus boost, and 0.7 for the daily fill and the arrow.
            float targetPercent = Mathf.Clamp01((float)(workerPoints + dailyAddPoint + boostPoint) / (float)total);

            // targetPercent is clamped to 0..1, so its int cast is 0 unless it is exactly 1. The
            // flag is true for a single unit that is not yet complete.
            var boostEffectOnly = amount <= 1 && (int)targetPercent == 0;

            m_currentProcessFill.ChangeValue(Mathf.Clamp01((float)workerPoints / (float)total), boostEffectOnly);
            m_boostProcessFill.ChangeValue(Mathf.Clamp01((float)(workerPoints + boostPoint) / (float)total), boostEffectOnly);
            m_dailyAddFill.ChangeValue(targetPercent, boostEffectOnly);
            m_progressArrowFill.ChangeValue(targetPercent, boostEffectOnly);
            m_tempChunkBar.SetupSlotCount(amount);
            // The tooltip is filled only when it is shown, via SetupTooltip.
            m_resultItemTooltip.SetBinder(SetupTooltip);
        }

        private void SetupTooltip(GameObject tooltipObject)
        {
            // Passes config, building entity and type, matching the tuple
            // ProductionItemTooltip.Setup takes.
            tooltipObject.ISetup((Data.Item1.QueuedProductionConfig, Data.Item2, m_productionType));
        }
    }
}
