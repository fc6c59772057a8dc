/*
 * Creatable config asset for the player that takes the humanoid default-equipment list and adds
 * nothing to it.
 */
using Game.Character.Scripts.Equipment.Base;
using UnityEngine;

namespace Game.Character.Scripts.Equipment
{
    [CreateAssetMenu(fileName = "PlayerEquipmentConfig",
        menuName = "Characters/Equipment/PlayerEquipmentConfig", order = 0)]
    public class PlayerEquipmentLogicConfig : BaseHumanoidEquipmentLogicConfig
    {
    }
}
