using Oblelin.Engine.Events;
using Oblelin.Game.Item;

namespace Oblelin.Game.Loot
{
    /// <summary>
    /// Events related to loot. Any events that need to be thrown/raised/subscribed to should be declared here.
    /// </summary>
    public class LootEvents
    {
        /// <summary>
        /// This event is for when a loot box has been opened
        /// </summary>
        public static readonly EventBusEvent<LootSpawnerType> LOOTBOX_OPENED = new EventBusEvent<LootSpawnerType>();

        /// <summary>
        /// This event is for when the user has collected loot
        /// </summary>
        public static readonly EventBusEvent<ItemQuantity> LOOT_COLLECTED = new EventBusEvent<ItemQuantity>();
    }
}
