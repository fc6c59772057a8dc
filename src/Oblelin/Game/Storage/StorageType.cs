using System;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.Storage
{
    /// <summary>
    /// One allowed item type for a storage.
    /// </summary>
    [Serializable]
    public struct StorageAllowedItemTypeConfig
    {
        public ItemType AllowedItemType;
    }

    /// <summary>
    /// Values are explicit; saved dictionaries key on these numbers.
    /// </summary>
    public enum StorageType
    {
        Warehouse = 0,
        Inventory = 1,
        ShopInventory = 2,
        Cantina = 3
    }
}
