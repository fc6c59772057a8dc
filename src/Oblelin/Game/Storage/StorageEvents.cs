/*
 * Static event-bus keys, one for each storage kind and change direction, carrying the same
 * StorageItemChangeData or CapacityChangeData payloads that StackBasedStorage raises through its
 * own C# events. Each field is readonly, so every reference to it sees the single instance created
 * at initialization. The warehouse has added, removed and capacity-changed keys, while shop, quest
 * and fridge have only added and removed.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Storage
{
    public class StorageEvents
    {
        public static readonly EventBusEvent<StorageItemChangeData> WAREHOUSE_ITEM_ADDED = new EventBusEvent<StorageItemChangeData>();
        public static readonly EventBusEvent<StorageItemChangeData> WAREHOUSE_ITEM_REMOVED = new EventBusEvent<StorageItemChangeData>();
        public static readonly EventBusEvent<CapacityChangeData> WAREHOUSE_CAPACITY_CHANGED = new EventBusEvent<CapacityChangeData>();
            
        public static readonly EventBusEvent<StorageItemChangeData> SHOP_ITEM_ADDED = new EventBusEvent<StorageItemChangeData>();
        public static readonly EventBusEvent<StorageItemChangeData> SHOP_ITEM_REMOVED = new EventBusEvent<StorageItemChangeData>();

        public static readonly EventBusEvent<StorageItemChangeData> QUEST_ITEM_ADDED = new EventBusEvent<StorageItemChangeData>();
        public static readonly EventBusEvent<StorageItemChangeData> QUEST_ITEM_REMOVED = new EventBusEvent<StorageItemChangeData>();

        public static readonly EventBusEvent<StorageItemChangeData> FRIDGE_ITEM_ADDED = new EventBusEvent<StorageItemChangeData>();
        public static readonly EventBusEvent<StorageItemChangeData> FRIDGE_ITEM_REMOVED = new EventBusEvent<StorageItemChangeData>();

    }
}
