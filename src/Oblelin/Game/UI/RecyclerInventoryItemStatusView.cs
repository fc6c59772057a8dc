/*
 * Tells the linked UI event dispatcher whether an item stack in the recycler inventory should look
 * disabled. It compares the stack's quantity with the first required item quantity of the item's
 * salvage or energy recycle production config. The custom state enum is exposed through
 * AdditionalEvents so the dispatcher can treat it as an extra event bit.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.UI;
    using Oblelin.Game.Item;
    using Oblelin.Game.Production;
    using Oblelin.Game.Storage;
    using System;
    using System.Threading;

    public class RecyclerInventoryItemStatusView : ViewUI<ItemStackInstance>, IUICustomEventProvider
    {
        [UnityEngine.SerializeField] private UIEventDispatcher m_dispatcher;

        private enum RecyclerInventoryState
        {
            /// <summary>
            /// Cast to UIEventMask when dispatched; ResearchQueueSlotUI uses bits 20 and 21 the
            /// same way for its own states.
            /// </summary>
            InventoryDisabled = 1 << 20,
        }

        private static readonly Type _additionalEvents = typeof(RecyclerInventoryState);

        public Type AdditionalEvents => _additionalEvents;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            bool result = false;
            if (Data.IsItemRecyclable()) {
                ItemQuantity quantityData = Data.QuantityData;
                // The salvage config is tried first; only when it is missing is the energy recycle
                // config looked up into the same out variable.
                if (RecyclerHelper.TryGetSalvageConfig(quantityData.ItemID, out ProductionConfig salvageConfig) || 
                    RecyclerHelper.TryGetEnergyRecycleConfig(quantityData.ItemID, out salvageConfig)) {
                    // Only index 0 of RequiredItems is checked; needing 5 with 3 in the stack
                    // gives true (disabled).
                    result = salvageConfig.RequiredItems[0].Quantity > quantityData.Quantity;
                }
            }
 
            // Sent on every refresh, so non-recyclable items, or items with no config, dispatch
            // false and clear an earlier disabled state.
            this.m_dispatcher.Dispatch((UIEventMask)RecyclerInventoryState.InventoryDisabled, result, false, cancellationToken);
        }
    }
}
