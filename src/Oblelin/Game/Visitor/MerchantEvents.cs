/*
 * Holds the event keys for merchant trading and merchant availability. The buy, sell and
 * weapon-bought events carry an ItemQuantity. The start- and stop-selling events carry the
 * MerchantDualInteractionLogic instance that raises them.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Item;

namespace Oblelin.Game.Visitor {
    public class MerchantEvents
    {
        public static readonly EventBusEvent<ItemQuantity> ON_PLAYER_BUY = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> ON_PLAYER_SELL = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent UPDATE_MERCHANT_MARKET_SLOT_NOTIFICATION = new EventBusEvent();
        public static readonly EventBusEvent ON_MARKET_SLOT_AVAILABLE = new EventBusEvent();
        public static readonly EventBusEvent<ItemQuantity> ON_WEAPON_BOUGHT = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<MerchantDualInteractionLogic> ON_MERCHANT_START_SELLING = new EventBusEvent<MerchantDualInteractionLogic>();
        public static readonly EventBusEvent<MerchantDualInteractionLogic> ON_MERCHANT_STOP_SELLING = new EventBusEvent<MerchantDualInteractionLogic>();
    }
}
