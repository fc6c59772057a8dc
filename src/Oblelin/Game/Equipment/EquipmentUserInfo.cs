/*
 * Pairs an entity with an equipment slot as a plain, mutable data holder.
 */
using Game.Combat.Scripts.Equipment.Base;
using Unity.Entities;

namespace Oblelin.Game.Equipment
{
    public class EquipmentUserInfo
    {
        public Entity Entity { get; set; }
        public EquipmentSlot Slot { get; set; }
    }
}
