/*
 * Creatable config asset for creatures; it derives from the plain base, so it has no
 * default-equipment list.
 */
using Game.Character.Scripts.Equipment.Base;
using UnityEngine;

namespace Game.Character.Scripts.Equipment
{
    [CreateAssetMenu(fileName = "CreatureEquipmentConfig",
        menuName = "Characters/Equipment/CreatureEquipmentConfig", order = 0)]
    public class CreatureEquipmentLogicConfig : BaseEquipmentLogicConfig
    {
    }
}
