/*
 * Contract for an item container with capacity and stacks. An item can be addressed by a config
 * quantity, by a stack instance id or by a predicate over stacks. Add and remove calls have
 * matching overloads, and item and capacity changes are announced through events that carry change
 * data.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.Item;

namespace Oblelin.Game.Storage
{
    public interface IStorage
    {
        int UsedCapacity { get; }
        int BaseCapacity { get; }
        /// <summary>
        /// ExtraCapacity is the only settable capacity here; base and max capacity are read-only.
        /// </summary>
        int ExtraCapacity { get; set; }
        int MaxCapacity { get; }

        bool AllowEmptyStack { get; set; }

        event Action<StorageItemChangeData> OnItemAdded;
        event Action<StorageItemChangeData> OnItemRemoved;
        event Action<CapacityChangeData> OnCapacityChanged;

        bool CanAdd(ItemQuantity itemQuantity);
        bool CanAdd(ItemStackInstance itemInstance);

        void Add(ItemQuantity itemQuantity);
        void AddInstance(ItemStackInstance addInstance);
        void AddInto(ItemInstanceID instanceId, int addQuantity);

        bool Has(ItemInstanceID instanceId);
        bool Has(Predicate<ItemStackInstance> predicate);
        int GetQuantity(Predicate<ItemStackInstance> predicate);

        void Remove(ItemQuantity itemQuantity);
        void RemoveInstance(ItemInstanceID instanceId);
        void RemoveInstance(Predicate<ItemStackInstance> predicate);

        void RemoveFrom(Predicate<ItemStackInstance> predicate, int quantity);
        void RemoveFrom(ItemInstanceID instanceId, int quantity);

        void RemoveAll();

        /// <summary>
        /// The list is passed with in, so the reference stays fixed but the implementation can fill
        /// its contents.
        /// </summary>
        void GetItemInstances(Predicate<ItemStackInstance> predicate, in List<ItemStackInstance> result);
        IReadOnlyList<ItemStackInstance> GetAllItems();

        bool TryGetInstance(ItemInstanceID instanceID, out ItemStackInstance outItem);

        bool TryGetStackWithLowestAmount(ItemQuantity item, out ItemStackInstance outItem, bool allowEmptyStack = false);

        void RemoveAllListener();

        IStorage Clone(bool allowEmptyStack);

        void Sort(IComparer<ItemStackInstance> comparer);
    }
}
