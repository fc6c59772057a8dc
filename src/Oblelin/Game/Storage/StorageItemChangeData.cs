using Unity.Entities;
using System.Collections.Generic;
using Oblelin.Game.Interactions;
using Oblelin.Game.Item;

namespace Oblelin.Game.Storage
{
    /// <summary>
    /// One entry describes one stack that changed within a storage event.
    /// </summary>
    public struct ItemStackChangeData
    {
        public enum DataType
        {
            CreateStack,//Create a new stack via adding
            DeleteStack,//Delete the stack entirely(was removed)
            AddItem,//Add into an existing stack
            RemoveItem//Remove item from an existing stack
        }

        public DataType EventDataType;
        public ItemStackInstance StackResult;

        //Delta represent for the changed quantity (positive for Create?Add, negative for Delete?Remove)
        public ItemQuantity ChangedQuantity;
    }

    /// <summary>
    /// A single add or remove event can touch several stacks, listed in ItemList.
    /// </summary>
    public struct StorageItemChangeData
    {
        public enum DataType
        {
            Add,
            Remove
        }

        /// <summary>
        /// The storage that raised the event.
        /// </summary>
        public IStorage Storage;

        public DataType EventDataType;
        public IReadOnlyList<ItemStackChangeData> ItemList;
    }
}
