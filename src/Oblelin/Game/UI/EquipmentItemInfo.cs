/*
 * Pairs an item stack with the equipment user info it belongs to, as a plain value type filled by
 * its constructor.
 */
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;

namespace Oblelin.Game.UI
{
    public struct EquipmentItemInfo
    {
        public ItemStackInstance EquipmentItemInstance;
        public EquipmentUserInfo UserInfo;

        public EquipmentItemInfo(ItemStackInstance itemStackInstance, EquipmentUserInfo userInfo)
        {
            EquipmentItemInstance = itemStackInstance;
            UserInfo = userInfo;
        }
    }
}
