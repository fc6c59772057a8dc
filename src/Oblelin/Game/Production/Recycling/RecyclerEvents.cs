/*
 * Shared static event-bus events for recycling: one carries an int energy amount, and two carry
 * item quantities for disassembled and salvaged results.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Item;

namespace Oblelin.Game.Production.Recycling
{
    public class RecyclerEvents
    {
        public static readonly EventBusEvent<int> ON_ENERGY_PRODUCED = new EventBusEvent<int>();
        public static readonly EventBusEvent<ItemQuantity> ON_DISASSEMBLED = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> ON_SALVAGED = new EventBusEvent<ItemQuantity>();
    }
}
