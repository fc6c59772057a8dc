/*
 * Shows one row of the recycler queue. On each refresh it casts its view data to a
 * ProductionDataPack and keeps it in RecycleData. If the queued config is a recycle production, it
 * lets the cost group take raycasts and sets up the status widget with the pack and the owner's
 * building. Otherwise it only logs an error.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class RecyclerListElementUI : ViewUI<ProductionViewData>
    {
        [Header("recycle cost item")]
        [SerializeField]
        private ProductionProcessStatusUI m_productionStatus;

        [SerializeField]
        private CanvasGroup m_recycleCostItemGroup;

        public ProductionDataPack RecycleData { get; private set; }

        public delegate void RecyclerUpdateClicked(RecyclerListElementUI elemtnUI, ProductionDataPack updatedData);

        public event RecyclerUpdateClicked OnRecycleUpdateClicked;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            RecycleData = (ProductionDataPack)Data;
            var config = RecycleData.QueuedProductionConfig;
            if (RecyclerHelper.CanRecycle(config))
            {
                m_recycleCostItemGroup.blocksRaycasts = true;
                m_productionStatus.Setup((RecycleData, Data.Owner.Building));
            }
            else
            {
                Debug.LogError($"{config} is not a recycle production");
            }
        }
    }
}
