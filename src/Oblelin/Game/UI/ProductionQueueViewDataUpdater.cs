/*
 * Keeps a production queue's view data in sync with production events from that queue's module. It
 * subscribes when data is set and unsubscribes when the data is released. Each change event is
 * then mapped onto an edit of Data.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ProductionQueueViewDataUpdater : DataReceiver<ProductionViewData.Queue>
    {
        /// <summary>
        /// Removes the same handler from the same module context used in OnDataSet, so events stop
        /// reaching data that is no longer bound.
        /// </summary>
        protected override void OnDataRelease(ProductionViewData.Queue data)
        {
            EventBus.WithContext(data.Module)
                .RemoveListener<ProductionEvents.Event>(ProductionEvents.ON_CHANGED, OnProductionChanged);
        }

        protected override void OnDataSet(ProductionViewData.Queue data)
        {
            EventBus.WithContext(data.Module)
                .AddListener<ProductionEvents.Event>(ProductionEvents.ON_CHANGED, OnProductionChanged);
        }

        /// <summary>
        /// Added productions are appended, and completed or cancelled ones are removed. A reorder
        /// moves an item from one index to another, while count or progress changes only refresh
        /// the data with no animation; any other event type is ignored.
        /// </summary>
        private void OnProductionChanged(ProductionEvents.Event evt)
        {
            switch (evt)
            {
                case ProductionEvents.AddEvent addEvent:
                    Data.Add(addEvent.Production);
                    break;
                
                case ProductionEvents.CompleteEvent completeEvent:
                    Data.Remove(completeEvent.Production);
                    break;
                
                case ProductionEvents.CountChangedEvent _:
                    Data.Update(AnimationFactory.None);
                    break;
                
                case ProductionEvents.CanceledEvent canceledEvent:
                    Data.Remove(canceledEvent.Production);
                    break;

                case ProductionEvents.ReorderEvent reorderEvent:
                    Data.Move(reorderEvent.From, reorderEvent.To);
                    break;
                
                case ProductionEvents.ProgressChangedEvent _:
                    Data.Update(AnimationFactory.None);
                    break;
                
                default:
                    break;
            }
        }
    }
}
