/*
 * Event bus channels for purchase orders: one carries a Guid, the other an array of consumed item
 * quantities.
 */
using System;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;

namespace Oblelin.Game.PurchaseOrder
{
    
    public class PurchaseOrderEvents
    {
        public static readonly EventBusEvent<Guid> PURCHASE_ORDER_CHANGED = new EventBusEvent<Guid>();
        public static readonly EventBusEvent<ItemQuantity[]> PURCHASE_ORDER_CONSUMED_ITEMS = new EventBusEvent<ItemQuantity[]>();
    }
}
