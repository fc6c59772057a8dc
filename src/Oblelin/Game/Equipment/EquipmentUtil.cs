/*
 * Maps an equipment slot to a container index: SecondaryWeapon and SecondaryAccessory give 1,
 * every other slot gives 0.
 */
using Game.Combat.Scripts.Equipment.Base;

namespace Oblelin.Game.Equipment
{
    public static class EquipmentUtil
    {
        public static int GetContainerIndex(EquipmentSlot slot)
        {
            // 主武器放在左边; 副武器放在右边
            if(slot == EquipmentSlot.SecondaryWeapon || slot == EquipmentSlot.SecondaryAccessory)
            {
                return 1;
            }

            return 0;
        }
    }
}
