/*
 * Declares the fishing event-bus events: cancel, start and end with no payload, a bait trigger
 * carrying the fish, and a catch carrying the item quantity that was stored.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Fishing;
using Oblelin.Game.Item;

namespace Oblelin.Game.Fishing {
    public class FishingEvents {
        public static readonly EventBusEvent CANCEL_FISHING = new EventBusEvent();
        public static readonly EventBusEvent FISHING_STARTED = new EventBusEvent();
        public static readonly EventBusEvent FISHING_ENDED = new EventBusEvent();
        public static readonly EventBusEvent<FishLogic> BAIT_TRIGGERED = new EventBusEvent<FishLogic>();
        public static readonly EventBusEvent<ItemQuantity> FISH_CAUGHT = new EventBusEvent<ItemQuantity>();
    }
}
