/*
 * Binds a production queue's data to a reorderable list. Each row is set up from its view data,
 * and a drag reorder calls ReorderProduction on the queue's module with the from and to indices.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class RecyclerListUI : ViewDispatcher<ProductionViewData.Queue>
    {
        [SerializeField]
        private ReorderableListView m_recyclerQueue;

        [SerializeField]
        private RecyclerListElementUI m_recyclerListElementPrefab;

        protected override void OnDataSet(ProductionViewData.Queue data)
        {
            base.OnDataSet(data);
            m_recyclerQueue.Setup(
                data,
                m_recyclerListElementPrefab,
                data.QueueSize,
                SetupQueueItem,
                OnReorderQueue
            );
        }

        private void SetupQueueItem(RecyclerListElementUI item, ProductionViewData data, int index)
        {
            item.ISetup(data);
        }

        private void OnReorderQueue(int from, int to)
        {
            ProductionHelper.ReorderProduction(Data.Module, from, to);
        }
    }
}
