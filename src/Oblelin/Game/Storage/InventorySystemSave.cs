/*
 * Saved inventory: one StorageSave per StorageType key, each with its item stacks and its base,
 * used and extra capacity.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;

namespace Oblelin.Game.Storage
{
    public struct InventorySystemSave
    {
        public Dictionary<StorageType, StorageSave> Storages;
    }

    public struct StorageSave
    {
        public List<ItemStackInstanceSave> Items;
        public int BaseCapacity;
        public int UsedCapacity;
        public int ExtraCapacity;
    }
}
