/*
 * Item red-dot save holding lists of inventory and equipment instance ids.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;

namespace Oblelin.Game.UI.Reddot
{
    public struct ItemReddotSave
    {
        public List<ItemInstanceID> InventoryDotList;
        public List<ItemInstanceID> EquipmentDotList;
    }
}
