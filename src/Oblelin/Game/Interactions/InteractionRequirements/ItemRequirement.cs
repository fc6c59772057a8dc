/*
 * Requirement on a list of item quantities in one storage. The constructor looks that storage up
 * from the inventory system by storage type, so it stays fixed for the requirement's lifetime.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class ItemRequirement : BaseInteractionRequirement
    {
        private readonly IStorage m_storage;
        private readonly IReadOnlyList<ItemQuantity> m_itemQuantities;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.Items;

        public ItemRequirement(StorageType storageType, IReadOnlyList<ItemQuantity> itemQuantities)
        {
            m_storage = Singleton<InventorySystem>.Instance.GetStorage(storageType);
            m_itemQuantities = itemQuantities;
        }

        public override bool IsMet()
        {
            // Each entry gets its own Has call, so entries for the same item are not added
            // together here. An empty list counts as met.
            for (int i = 0; i < m_itemQuantities.Count; i++)
            {
                if (!m_storage.Has(m_itemQuantities[i]))
                {
                    return false;
                }
            }

            return true;
        }
        
        public override void Consume()
        {
            // Items are removed from the same storage that IsMet checked. An
            // event is then dispatched for each entry.
            m_storage.Remove(m_itemQuantities);
            for (int i = 0; i < m_itemQuantities.Count; i++)
            {
                EventBus.Dispatch(InteractionEvents.ON_INTERACTION_TAKE_ITEM, m_itemQuantities[i]);
            }
        }
    }
}
