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
    /// Values are explicit and 1 is unused; saved dictionaries key on these numbers.
    /// </summary>
    public enum StorageType
    {
        Warehouse = 0,
        ShopInventory = 2,
        Cantina = 3
    }
}
