/*
 * Holds the shop's event-bus event, which SellItems dispatches with the sold weapon's item
 * quantity.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Item;

namespace Oblelin.Game.BaseCamp
{
    public class ShopEvents
    {
        public static readonly EventBusEvent<ItemQuantity> ON_WEAPON_SOLD = new EventBusEvent<ItemQuantity>();
    }
}
