#nullable enable
using Oblelin.Engine.Events;
using Unity.Entities;

namespace Oblelin.Game.Harvesting
{
    public partial class HarvestInteractionSystem
    {
        /// <summary>
        /// Collects the nodes harvested since the last update, then reports the stored items and
        /// the mastery points gathered by each character.
        /// </summary>
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            CollectHarvestedResources(ecb);

            if (m_harvestedItems.Count > 0)
            {
                var harvestedAmount = 0;
                for (var i = 0; i < m_harvestedItems.Count; i++)
                {
                    harvestedAmount += m_harvestedItems[i].Quantity;
                }

                EventBus.Dispatch(HarvesterEvents.HARVEST_ITEMS_COLLECTED, m_harvestedItems);
                EventBus.Dispatch(HarvesterEvents.HARVEST_INTERACTION_END, new HarvestFinishedData { HarvestedAmount = harvestedAmount });
                m_harvestedItems.Clear();
            }

            DispatchHarvestingMasteryPoints();
        }
    }
}
