/*
 * Keeps items split by ItemType, with one stack-based sub-storage for each type, and enforces one
 * shared stack capacity over all of them. Calls that carry an item config use the config's
 * ItemType to pick the single sub-storage that handles them. Calls that carry an instance id or a
 * predicate scan every sub-storage instead. Each sub-storage is created with unlimited capacity of
 * its own, so CanAdd compares the summed UsedCapacity against MaxCapacity. Added and removed
 * events from the sub-storages are re-raised through this object's OnItemAdded and OnItemRemoved.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.Storage
{
    public class CombinedStorage : IStorage
    {
        //类型为Key，对应类型IStorage为Value
        private Dictionary<ItemType, IStorage> m_subStorages;
        /// <summary>
        /// Either a real stack count or the StorageExtension.INFINITE_CAPACITY sentinel; while it
        /// holds the sentinel, extra capacity is forced to zero and every capacity check passes.
        /// </summary>
        private int m_baseCapacity;
        private int m_extraCapacity;
        private bool m_allowEmptyStack;

        public event Action<StorageItemChangeData> OnItemAdded;
        public event Action<StorageItemChangeData> OnItemRemoved;
        public event Action<StorageItemChangeData> OnItemChanged;
        public event Action<CapacityChangeData> OnCapacityChanged;

        public int BaseCapacity => m_baseCapacity;

        public int ExtraCapacity
        {
            get => m_extraCapacity;
            // Negative values become 0, and any value becomes 0 when base capacity is infinite;
            // for example, setting 5 on an infinite-base storage stores 0 and reports Prev 0, Next
            // 0. The event is raised even when nothing changed.
            set
            {
                CapacityChangeData _eventData = new CapacityChangeData();
                _eventData.EventDataType = CapacityChangeData.DataType.ExtraCapacity;
                _eventData.Prev = m_extraCapacity;
                int val = value;
                val = val < 0 || m_baseCapacity == StorageExtension.INFINITE_CAPACITY ? 0 : val;
                m_extraCapacity = val;
                _eventData.Next = m_extraCapacity;
                OnCapacityChanged?.Invoke(_eventData);
            }
        }

        public int MaxCapacity
        {
            get
            {
                // For example, a base of 20 and an extra of 5 give 25. An infinite base returns
                // the sentinel itself rather than adding the extra to it.
                if (m_baseCapacity != StorageExtension.INFINITE_CAPACITY)
                    return m_baseCapacity + ExtraCapacity;
                else
                    return StorageExtension.INFINITE_CAPACITY;
            }
        }

        /// <summary>
        /// 获取当前的总Stack数量
        /// </summary>
        public int UsedCapacity
        {
            get
            {
                // Sums the stack counts of all sub-storages, which is the figure CanAdd measures
                // against MaxCapacity.
                int _stackAmount = 0;
                foreach (var keyValue in m_subStorages)
                {
                    _stackAmount += keyValue.Value.UsedCapacity;
                }

                return _stackAmount;
            }
        }

        public bool AllowEmptyStack
        {
            get => m_allowEmptyStack;
            // Pushes the flag to every existing sub-storage; sub-storages added later receive the
            // current value through AddSubStorage.
            set
            {
                m_allowEmptyStack = value;
                foreach (var keyValue in m_subStorages)
                {
                    keyValue.Value.AllowEmptyStack = m_allowEmptyStack;
                }
            }
        }

        /// <summary>
        /// 创建CombinedStorage
        /// </summary>
        /// <param name="typeMask"></param>
        public CombinedStorage(ItemTypeMask typeMask)
        {
            // During construction m_allowEmptyStack still holds its default of false, so the
            // sub-storages created here start without empty stacks until AllowEmptyStack is set.
            m_subStorages = new Dictionary<ItemType, IStorage>();
            m_baseCapacity = StorageExtension.DEFAULT_BASE_CAPACITY;
            m_extraCapacity = 0;


            // Creates one sub-storage for each ItemType flagged in the mask. ItemType.None is
            // skipped even if the mask includes it.
            var _topTypes = EnumTraits<ItemType>.Values;
            for (int i = 0; i < _topTypes.Count; i++)
            {
                if (_topTypes[i] != ItemType.None && typeMask.Has(_topTypes[i]))
                    AddSubStorage(_topTypes[i]);
            }
        }

        public CombinedStorage(ItemTypeMask typeMask, int baseCapacity, int extraCapacity)
        {
            // Both values are stored as given, without the clamping done by the ExtraCapacity
            // setter and without raising OnCapacityChanged.
            m_baseCapacity = baseCapacity;
            m_extraCapacity = extraCapacity;
            m_subStorages = new Dictionary<ItemType, IStorage>();

            var _topTypes = EnumTraits<ItemType>.Values;
            for (int i = 0; i < _topTypes.Count; i++)
            {
                if (_topTypes[i] != ItemType.None && typeMask.Has(_topTypes[i]))
                    AddSubStorage(_topTypes[i]);
            }
        }

        /// <summary>
        /// 获取物品总数
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public int GetQuantity(ConfigId itemId)
        {
            int total = 0;
            // The item's config supplies its ItemType, so only the matching sub-storage is asked.
            // The result is 0 when this storage has no sub-storage for that type.
            var itemObj = ObjectDatabase.Instance.GetObject<ItemConfig>(itemId);

            if (m_subStorages.ContainsKey(itemObj.ItemType))
                total += m_subStorages[itemObj.ItemType].GetQuantity(itemId);

            return total;
        }


        /// <summary>
        /// 试图获取指定类型的子Storage
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public bool TryGetSubStorage(ItemType itemType, out IStorage storage)
        {
            // On a miss this logs an error. As a result, Add, AddInstance, Remove and both CanAdd
            // overloads all log when the item's type was not in the mask.
            if (m_subStorages.ContainsKey(itemType))
            {
                storage = m_subStorages[itemType];
                return true;
            }
            else
            {
                Debug.LogError($"there is no sub storage for {itemType} in this warehouse storage");
                storage = null;
                return false;
            }
        }

        private void AddSubStorage(ItemType itemType)
        {
            // Guards against a duplicate key, so calling this twice for the same type keeps the
            // first sub-storage.
            if (m_subStorages.ContainsKey(itemType))
                return;

            // Unlimited base capacity with zero extra means the sub-storage never limits additions
            // by itself. The shared limit lives in this class's CanAdd.
            IStorage storage = new StackBasedStorage(
                StorageExtension.INFINITE_CAPACITY,
                0,
                AllowEmptyStack);

            m_subStorages.Add(itemType, storage);

            // Only add and remove events are forwarded; nothing is subscribed for change or
            // capacity events from sub-storages.
            storage.OnItemAdded += NotifyItemAdded;
            storage.OnItemRemoved += NotifyItemRemoved;
        }

        private void RemoveSubStorage(ItemType itemType)
        {
            if (!m_subStorages.ContainsKey(itemType))
                return;

            // Unsubscribes before the entry leaves the dictionary, so the removed storage no
            // longer raises events through this object.
            m_subStorages[itemType].OnItemAdded -= NotifyItemAdded;
            m_subStorages[itemType].OnItemRemoved -= NotifyItemRemoved;
            m_subStorages.Remove(itemType);
        }

        private void NotifyItemAdded(StorageItemChangeData eventData)
        {
            OnItemAdded?.Invoke(eventData);
        }

        private void NotifyItemRemoved(StorageItemChangeData eventData)
        {
            OnItemRemoved?.Invoke(eventData);
        }


        /// <summary>
        /// 添加一组实例化物品
        /// </summary>
        /// <param name="addInstance"></param>
        public void AddInstance(ItemStackInstance addInstance)
        {
            var itemConfig = addInstance.Config;
            // An instance without a config cannot be routed to a type, so it is logged and
            // dropped.
            if (itemConfig == null)
            {
                Debug.LogError(
                    $"add item fail, cuz the item config is null in ItemInstnace_{addInstance.InstanceID}_ConfigID_{addInstance.ItemConfigId}");
                return;
            }


            // No capacity check happens here; callers rely on CanAdd for that.
            if (TryGetSubStorage(itemConfig.ItemType, out IStorage storage))
            {
                storage.AddInstance(addInstance);
            }
        }

        public void AddInto(ItemInstanceID addInstance, int addQuantity)
        {
            // The quantity goes to the first sub-storage holding the instance. If none holds it,
            // nothing happens and nothing is logged.
            foreach (var keyValue in m_subStorages)
            {
                if (keyValue.Value.Has(addInstance))
                {
                    keyValue.Value.AddInto(addInstance, addQuantity);
                    return;
                }
            }
        }

        /// <summary>
        /// 添加一组物品
        /// </summary>
        /// <param name="itemQuantity"></param>
        public void Add(ItemQuantity itemQuantity)
        {
            // Like AddInstance, this routes by the config's ItemType and does not check capacity.
            if (TryGetSubStorage(itemQuantity.Config.ItemType, out IStorage storage))
            {
                storage.Add(itemQuantity);
            }
        }

        /// <summary>
        /// 判断是否能添加
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        public bool CanAdd(ItemStackInstance itemInstance)
        {
            // An instance counts as exactly one new stack. For example, with MaxCapacity 10,
            // UsedCapacity 9 allows the add (10 <= 10) but UsedCapacity 10 does not.
            if (TryGetSubStorage(itemInstance.Config.ItemType, out IStorage storage))
            {
                if (BaseCapacity == StorageExtension.INFINITE_CAPACITY)
                    return true;
                if (storage.BaseCapacity == StorageExtension.INFINITE_CAPACITY)
                    return this.UsedCapacity + 1 <= this.MaxCapacity;
                else
                    return storage.CanAdd(itemInstance);
            }
            else
                return false;
        }

        /// <summary>
        /// 判断是否能添加
        /// </summary>
        /// <param name="itemQuantity"></param>
        /// <returns></returns>
        public bool CanAdd(ItemQuantity itemQuantity)
        {
            if (TryGetSubStorage(itemQuantity.Config.ItemType, out IStorage storage))
            {
                if (BaseCapacity == StorageExtension.INFINITE_CAPACITY)
                    return true;
                else
                {
                    // An unlimited sub-storage cannot judge the shared limit, so the number of new
                    // stacks is worked out here instead. A bounded sub-storage is left to decide
                    // for itself.
                    if (storage.BaseCapacity == StorageExtension.INFINITE_CAPACITY)
                    {
                        var stackUsed = 0;
                        // Adds the incoming quantity to the least-filled matching stack and
                        // measures how much its stack count grows. For example, if
                        // CalculateStackCount gives 1 before and 2 after, stackUsed is 1, so
                        // UsedCapacity 9 against MaxCapacity 10 still allows the add.
                        if (storage.TryGetStackWithLowestAmount(itemQuantity, out ItemStackInstance itemStack))
                        {
                            stackUsed = itemStack.CalculateStackCount();
                            itemStack.Quantity += itemQuantity.Quantity;
                            stackUsed = itemStack.CalculateStackCount() - stackUsed;
                        }
                        else
                        {
                            // There is no existing stack to top up, so every stack the quantity
                            // needs is counted as new.
                            stackUsed = itemQuantity.CalculateStackCount();
                        }

                        return this.UsedCapacity + stackUsed <= this.MaxCapacity;
                    }

                    return storage.CanAdd(itemQuantity);
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 移除对应的实例化物品
        /// </summary>
        /// <param name="instanceId"></param>
        public void RemoveInstance(ItemInstanceID instanceId)
        {
            // Stops at the first sub-storage that holds the id.
            foreach (var keyValue in m_subStorages)
            {
                if (keyValue.Value.Has(instanceId))
                {
                    keyValue.Value.RemoveInstance(instanceId);
                    return;
                }
            }
        }

        /// <summary>
        /// 从对应的实例化物品里面移除物品
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="quantity"></param>
        public void RemoveFrom(ItemInstanceID instanceId, int quantity)
        {
            // Like RemoveInstance, only the first sub-storage holding the id is changed.
            foreach (var keyValue in m_subStorages)
            {
                if (keyValue.Value.Has(instanceId))
                {
                    keyValue.Value.RemoveFrom(instanceId, quantity);
                    return;
                }
            }
        }

        /// <summary>
        /// 根据Predicate移除实例化物品
        /// </summary>
        /// <param name="predicate"></param>
        public void RemoveInstance(System.Predicate<ItemStackInstance> predicate)
        {
            // The predicate is applied in every sub-storage, so matches of several types are all
            // removed.
            foreach (var keyValue in m_subStorages)
            {
                keyValue.Value.RemoveInstance(predicate);
            }
        }

        /// <summary>
        /// 根据Predicate从对应的实例化物品里面移除物品
        /// </summary>
        /// <param name="predicate"></param>
        /// <param name="quantity"></param>
        public void RemoveFrom(System.Predicate<ItemStackInstance> predicate, int quantity)
        {
            // Each sub-storage receives the full quantity argument; nothing is subtracted between
            // sub-storages.
            foreach (var keyValue in m_subStorages)
            {
                keyValue.Value.RemoveFrom(predicate, quantity);
            }
        }

        /// <summary>
        /// 根据指定数量移除物品
        /// </summary>
        /// <param name="itemQuantity"></param>
        public void Remove(ItemQuantity itemQuantity)
        {
            // Routes by the config's ItemType; a type without a sub-storage is logged and ignored.
            if (TryGetSubStorage(itemQuantity.Config.ItemType, out IStorage storage))
            {
                storage.Remove(itemQuantity);
            }
        }

        /// <summary>
        /// 移除所有物品
        /// </summary>
        public void RemoveAll()
        {
            // Empties each sub-storage but keeps all of them, so the set of types stays the same.
            foreach (var keyValue in m_subStorages)
            {
                keyValue.Value.RemoveAll();
            }
        }

        /// <summary>
        /// 判断有无含有特定的物品
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        public bool Has(ItemInstanceID instanceId)
        {
            // True as soon as any sub-storage reports the id.
            foreach (var keyValue in m_subStorages)
            {
                if (keyValue.Value.Has(instanceId))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 根据Predicate判断有无含有特定的物品
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public bool Has(System.Predicate<ItemStackInstance> predicate)
        {
            foreach (var keyValue in m_subStorages)
            {
                if (keyValue.Value.Has(predicate))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 根据Predicate获取符合条件的物品数量
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public int GetQuantity(System.Predicate<ItemStackInstance> predicate)
        {
            // Sums the matching quantities across all types.
            int total = 0;
            foreach (var keyValue in m_subStorages)
            {
                total += keyValue.Value.GetQuantity(predicate);
            }

            return total;
        }

        /// <summary>
        /// 根据Predicate获取符合条件的物品实例
        /// </summary>
        /// <param name="predicate"></param>
        /// <param name="result"></param>
        public void GetItemInstances(Predicate<ItemStackInstance> predicate,
            in List<ItemStackInstance> result)
        {
            // A scratch list is filled per sub-storage, appended to the result, then cleared. The
            // result is never cleared, so earlier contents stay and new matches follow them.
            var _eachTypeResult = new List<ItemStackInstance>();
            foreach (var keyValue in m_subStorages)
            {
                keyValue.Value.GetItemInstances(predicate, _eachTypeResult);
                result.AddRange(_eachTypeResult);
                _eachTypeResult.Clear();
            }
        }

        /// <summary>
        /// 获取所有这个组合仓库中的物品信息
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<ItemStackInstance> GetAllItems()
        {
            // Builds a new list on every call; the order follows the dictionary's enumeration of
            // types.
            var allItems = new List<ItemStackInstance>();
            foreach (var keyValue in m_subStorages)
            {
                allItems.AddRange(keyValue.Value.GetAllItems());
            }

            return allItems;
        }

        public bool TryGetInstance(ItemInstanceID instanceID, out ItemStackInstance itemInstance)
        {
            foreach (var keyValue in m_subStorages)
            {
                // The out value is assigned by each sub-storage call; only a full miss falls
                // through to Empty.
                if (keyValue.Value.TryGetInstance(instanceID, out itemInstance))
                    return true;
            }

            itemInstance = ItemStackInstance.Empty;
            return false;
        }

        public bool TryGetStackWithLowestAmount(ItemQuantity item,
            out ItemStackInstance outItem,
            bool allowEmptyStack = false)
        {
            foreach (var keyValue in m_subStorages)
            {
                // Returns the result of the first sub-storage that reports a stack. Stacks in
                // different sub-storages are not compared with each other.
                if (keyValue.Value.TryGetStackWithLowestAmount(item, out outItem, allowEmptyStack))
                    return true;
            }

            outItem = ItemStackInstance.Empty;
            return false;
        }

        /// <summary>
        /// 移除外部对此容器的所有监听
        /// </summary>
        public void RemoveAllListener()
        {
            // Only outside listeners are dropped. The sub-storages stay subscribed to the Notify
            // handlers, which then invoke null events.
            OnItemAdded = null;
            OnItemRemoved = null;
            OnCapacityChanged = null;
        }

        public IStorage Clone(bool allowEmptyStack)
        {
            // The None mask creates no sub-storages, so the loop below fills the clone with copies
            // of this object's sub-storages. The flag is set while the clone's dictionary is still
            // empty and only applies to later additions; each copy gets allowEmptyStack through
            // its own Clone.
            CombinedStorage clone = new CombinedStorage(ItemTypeMask.None, BaseCapacity, ExtraCapacity);
            clone.AllowEmptyStack = allowEmptyStack;

            var clonedSubStorages = clone.m_subStorages;
            foreach (var keyValue in m_subStorages)
            {
                clonedSubStorages.Add(keyValue.Key, keyValue.Value.Clone(allowEmptyStack));
                // Each copied sub-storage is wired to the clone's handlers, so the clone's events
                // fire separately from this object's.
                clonedSubStorages[keyValue.Key].OnItemAdded += clone.NotifyItemAdded;
                clonedSubStorages[keyValue.Key].OnItemRemoved += clone.NotifyItemRemoved;
            }

            return clone;
        }

        public IStorage PartialClone(ItemTypeMask typeMask, bool allowEmptyStack = false)
        {
            // Base and extra capacity are copied in full even when the mask keeps only some of the
            // types.
            CombinedStorage clone = new CombinedStorage(ItemTypeMask.None, BaseCapacity, ExtraCapacity);
            clone.AllowEmptyStack = allowEmptyStack;

            var clonedSubStorages = clone.m_subStorages;
            foreach (var keyValue in m_subStorages)
            {
                // Types outside the mask get no sub-storage in the clone, so items of those types
                // are later rejected there with a logged error.
                if (typeMask.Has(keyValue.Key))
                {
                    clonedSubStorages.Add(keyValue.Key, keyValue.Value.Clone(allowEmptyStack));
                    clonedSubStorages[keyValue.Key].OnItemAdded += clone.NotifyItemAdded;
                    clonedSubStorages[keyValue.Key].OnItemRemoved += clone.NotifyItemRemoved;
                }
            }

            return clone;
        }

        public void Sort(IComparer<ItemStackInstance> comparer)
        {
            foreach (var keyValue in m_subStorages)
            {
                // Sorting happens inside each sub-storage; there is no ordering across types.
                keyValue.Value.Sort(comparer);
            }
        }

        void IStorage.GetItemInstances(Predicate<ItemStackInstance> predicate,
            in List<ItemStackInstance> result)
        {
            // The explicit interface member forwards to the public method, so both entry points
            // append to the caller's list in the same way.
            GetItemInstances(predicate, in result);
        }
    }
}
