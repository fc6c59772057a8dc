/*
 * Keeps one storage per StorageType and turns each storage's item and capacity events into
 * EventBus dispatches. A storage is built with CreateStorage and registered with AddStorage, which
 * also subscribes this system's handlers for that type. Clear, which LoadData and OnDestroy both
 * call, unsubscribes those handlers and drops every storage. SaveData snapshots capacities and
 * item stacks per type, and LoadData rebuilds storages from such a snapshot. Lookups for an
 * unregistered type log a warning and fall back to EMPTY_STORAGE rather than returning null.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;
using Oblelin.Game.Item;
using Oblelin.Game.Handbook;

namespace Oblelin.Game.Storage
{
    [SingletonHasGameData]
    public class InventorySystem : Singleton<InventorySystem>
    {
        protected override void OnDestroy()
        {
            // Detaches this system's handlers from every storage before the singleton goes away.
            Clear();
        }

        public void Clear()
        {
            // The keys are copied first because RemoveStorage removes entries from m_storages, and
            // removing while enumerating the dictionary's Keys would throw.
            StorageType[] keys = new StorageType[m_storages.Count];
            m_storages.Keys.CopyTo(keys, 0);

            for(int i = 0; i < keys.Length; i++)
            {
                // The type-specific handlers must be unsubscribed here, because RemoveStorage only
                // calls RemoveAllListener on the storage.
                RemoveListenerForStorage(keys[i], m_storages[keys[i]]);
                RemoveStorage(keys[i]);
            }
            
            // Reassigning gives the next AddStorage or LoadData an empty map.
            m_storages = new Dictionary<StorageType, IStorage>();
        }

        public IStorage GetStorage(StorageType storageType)
        {
            if(m_storages.ContainsKey(storageType))
            {
                return m_storages[storageType];
            }
            
            Debug.LogWarning("there is no " + storageType.ToString() + " type of storage in system");
            
            // Every missing type gets this same shared instance.
            return EMPTY_STORAGE;
        }

        public IStorage GetStorageForItemType(ItemType itemType)
        {
            // Only Cuisine items go to the Cantina; every other item type, including ones added
            // later, maps to the Warehouse.
            var storageType = (itemType == ItemType.Cuisine) ? StorageType.Cantina : StorageType.Warehouse;
            return GetStorage(storageType);
        }

        public void AddStorage(StorageType storageType, IStorage storage)
        {
            // A duplicate type keeps the first storage, and the rejected one gets no listeners.
            if(m_storages.ContainsKey(storageType))
            {
                Debug.LogWarning(string.Format("there is already a {0} type of storage in system", storageType));
                return;
            }
            
            m_storages.Add(storageType, storage);

            // Handlers are attached only after a successful add, so each registered storage is
            // subscribed exactly once.
            AddListenerForStorage(storageType, storage);
        }

        public void RemoveStorage(StorageType storageType)
        {
            if(!m_storages.ContainsKey(storageType))
            {
                Debug.LogWarning("there is no " + storageType.ToString() + " type of storage in system");
                return;
            }
            
            // RemoveAllListener is called before the entry is dropped. RemoveStorage alone does
            // not call RemoveListenerForStorage.
            m_storages[storageType].RemoveAllListener();
            m_storages.Remove(storageType);
        }

        public void ClearStorage(StorageType storageType)
        {
            // For an unregistered type this is a silent no-op, unlike GetStorage, which warns.
            if(m_storages.ContainsKey(storageType))
            {
                m_storages[storageType].RemoveAll();
            }
        }
        
        public void ClearAllStorage()
        {
            foreach(var keyValPair in m_storages)
            {
                keyValPair.Value.RemoveAll();
            }
        }

        public InventorySystemSave SaveData()
        {
            // The dictionary is presized to the number of storages, since exactly one save entry
            // is written per registered type.
            var dict = new Dictionary<StorageType, StorageSave>(m_storages.Count);
            
            foreach(var keyValue in m_storages)
            {
                var storage = keyValue.Value;
                var storageSave = new StorageSave();

                storageSave.BaseCapacity = storage.BaseCapacity;
                storageSave.UsedCapacity = storage.UsedCapacity;
                storageSave.ExtraCapacity = storage.ExtraCapacity;
                
                // Each live item stack is converted to ItemStackInstanceSave, so the snapshot
                // holds save records rather than the instances themselves.
                var items = storage.GetAllItems();
                var count = items.Count;
                var itemList = new List<ItemStackInstanceSave>(count);

                for(int i = 0; i < count; i++) 
                {
                    itemList.Add(new ItemStackInstanceSave(items[i]));
                }

                storageSave.Items = itemList;
                dict.Add(keyValue.Key, storageSave);
            }

            return new InventorySystemSave()
            {
                Storages = dict
            }; 
        }

        public void LoadData(InventorySystemSave save)
        {
            // Clearing first means the loaded set replaces the current storages and never merges
            // with them, and all old handlers are detached.
            Clear();

            // A save with no Storages leaves the system with no storages at all, so every later
            // lookup falls back to EMPTY_STORAGE.
            if(save.Storages == null)
            {
                return;
            }

            foreach(var storageKeyVal in save.Storages)
            {
                // The saved base capacity is passed to CreateStorage. Extra capacity is set on the
                // next line and items are added afterwards.
                var storage = CreateStorage(storageKeyVal.Key, storageKeyVal.Value.BaseCapacity);

                storage.ExtraCapacity = storageKeyVal.Value.ExtraCapacity;

                var items = storageKeyVal.Value.Items;

                if(items.Count > 0)
                {
                    var count = items.Count;
                    
                    for(int i = 0; i < count; i++)
                    {
                        // Items are added before AddStorage attaches handlers, so restoring a save
                        // dispatches no item-added, quest or handbook events for these items.
                        storage.AddInstance(ItemStackInstance.CreateFromSave(items[i]));
                    }
                }

                AddStorage(storageKeyVal.Key, storage);
            }
        }

        public IStorage CreateStorage(StorageType type, int baseCapacity, int extraCapactiy = 0)
        {
            // Warehouse and ShopInventory get the default inventory mask, while Cantina is limited
            // to the Food mask. An unknown type still gets a default-mask storage after a warning.
            switch(type)
            {
                case StorageType.Warehouse:
                    return new CombinedStorage(ItemTypeMask.DefaultInventoryMask, baseCapacity, extraCapactiy);
                case StorageType.ShopInventory:
                    return new CombinedStorage(ItemTypeMask.DefaultInventoryMask, baseCapacity, extraCapactiy);
                case StorageType.Cantina:
                    return new CombinedStorage(ItemTypeMask.Food, baseCapacity, extraCapactiy);
                default:
                    Debug.LogWarning(string.Format("Unknown storage type: {0}", type));
                    return new CombinedStorage(ItemTypeMask.DefaultInventoryMask, baseCapacity, extraCapactiy);
            }
        }

        private void AddListenerForStorage(StorageType storageType, IStorage storage)
        {
            // Only the Warehouse subscribes to capacity changes. Cantina routes both adds and
            // removes to one handler, and any other type gets no handlers.
            switch(storageType)
            {
                case StorageType.Warehouse:
                    storage.OnItemAdded += this.NotifyItemAddedWarehouse;
                    storage.OnItemRemoved += this.NotifyItemRemovedWarehouse;
                    storage.OnCapacityChanged += this.NotifyWarehouseCapacityChanged;
                    break;
                case StorageType.ShopInventory:
                    storage.OnItemAdded += this.NotifyShopItemAdded;
                    storage.OnItemRemoved += this.NotifyShopItemRemoved;
                    break;
                case StorageType.Cantina:
                    storage.OnItemAdded += this.NotifyCantinaItemChanged;
                    storage.OnItemRemoved += this.NotifyCantinaItemChanged;
                    break;
            }
        }

        private void RemoveListenerForStorage(StorageType storageType, IStorage storage)
        {
            // This must mirror AddListenerForStorage case for case. A handler subscribed there but
            // not removed here would stay attached after Clear.
            switch(storageType)
            {
                case StorageType.Warehouse:
                    storage.OnItemAdded -= this.NotifyItemAddedWarehouse;
                    storage.OnItemRemoved -= this.NotifyItemRemovedWarehouse;
                    storage.OnCapacityChanged -= this.NotifyWarehouseCapacityChanged;
                    break;
                case StorageType.ShopInventory:
                    storage.OnItemAdded -= this.NotifyShopItemAdded;
                    storage.OnItemRemoved -= this.NotifyShopItemRemoved;
                    break;
                case StorageType.Cantina:
                    storage.OnItemAdded -= this.NotifyCantinaItemChanged;
                    storage.OnItemRemoved -= this.NotifyCantinaItemChanged;
                    break;
            }
        }

        private void NotifyWarehouseCapacityChanged(CapacityChangeData capacityChangeData)
        {
            EventBus.Dispatch(StorageEvents.WAREHOUSE_CAPACITY_CHANGED, capacityChangeData);
        }

        private void NotifyItemAddedWarehouse(StorageItemChangeData itemChangeData)
        {
            // The general warehouse event is dispatched first, then each entry in the batch is
            // inspected for type-specific follow-ups.
            EventBus.Dispatch(StorageEvents.WAREHOUSE_ITEM_ADDED, itemChangeData);

            var itemList = itemChangeData.ItemList;
            var count = itemList.Count;
            
            for(int i = 0; i < count; i++)
            {
                var itemChange = itemList[i];

                // There is no break here, so QUEST_ITEM_ADDED is dispatched once for each
                // quest-item entry, every time carrying the whole batch. For example, two quest
                // items in one batch give two dispatches.
                if(itemChange.ChangedQuantity.Config.ItemType == ItemType.QuestItem)
                {
                    NotifyQuestItemAdded(itemChangeData);
                }
                
                if(itemChange.ChangedQuantity.Config.ItemType == ItemType.Equipment)
                {
                    // Equipment and Journal items unlock the handbook entry matching their config
                    // Id in the matching handbook category.
                    HandbookManager.Instance.UnlockHandbookEntry(itemChange.ChangedQuantity.Config.Id, UI.HandbookTypeEnum.Equipment);
                }
                
                if(itemChange.ChangedQuantity.Config.ItemType == ItemType.Journal)
                {
                    HandbookManager.Instance.UnlockHandbookEntry(itemChange.ChangedQuantity.Config.Id, UI.HandbookTypeEnum.Journal);
                }
            }
        }

        private void NotifyItemRemovedWarehouse(StorageItemChangeData itemChangeData)
        {
            EventBus.Dispatch(StorageEvents.WAREHOUSE_ITEM_REMOVED, itemChangeData);

            var itemList = itemChangeData.ItemList;
            var count = itemList.Count;
            
            for(int i = 0; i < count; i++)
            {
                var itemChange = itemList[i];
                
                // Removal stops at the first quest item, so QUEST_ITEM_REMOVED is dispatched at
                // most once per batch, carrying the whole batch.
                if(itemChange.ChangedQuantity.Config.ItemType == ItemType.QuestItem)
                {
                    NotifyQuestItemRemoved(itemChangeData);
                    break;
                }
            }
        }

        private void NotifyQuestItemAdded(StorageItemChangeData itemChangeData)
        {
            EventBus.Dispatch(StorageEvents.QUEST_ITEM_ADDED, itemChangeData);
        }

        private void NotifyQuestItemRemoved(StorageItemChangeData itemChangeData)
        {
            EventBus.Dispatch(StorageEvents.QUEST_ITEM_REMOVED, itemChangeData);
        }

        private void NotifyShopItemAdded(StorageItemChangeData itemChangeData)
        {
            EventBus.Dispatch(StorageEvents.SHOP_ITEM_ADDED, itemChangeData);
        }

        private void NotifyShopItemRemoved(StorageItemChangeData itemChangeData)
        {
            EventBus.Dispatch(StorageEvents.SHOP_ITEM_REMOVED, itemChangeData);
        }

        private void NotifyCantinaItemChanged(StorageItemChangeData eventData)
        {
            // The event type decides the dispatch: Add maps to FRIDGE_ITEM_ADDED and Remove to
            // FRIDGE_ITEM_REMOVED, while any other type dispatches nothing.
            switch(eventData.EventDataType)
            {
                case StorageItemChangeData.DataType.Add:
                {
                    EventBus.Dispatch(StorageEvents.FRIDGE_ITEM_ADDED, eventData);
                    break;
                }
                case StorageItemChangeData.DataType.Remove:
                {
                    EventBus.Dispatch(StorageEvents.FRIDGE_ITEM_REMOVED, eventData);
                    break;
                }
            }
        }

        /// <summary>
        /// Holds at most one storage per StorageType and is replaced by a new map in Clear.
        /// </summary>
        private Dictionary<StorageType, IStorage> m_storages = new Dictionary<StorageType, IStorage>();

        /// <summary>
        /// The fallback that GetStorage returns for unregistered types. It is never put in
        /// m_storages, so it gets no listeners and is never saved.
        /// </summary>
        public readonly StackBasedStorage EMPTY_STORAGE = new StackBasedStorage(false);
    }
}
