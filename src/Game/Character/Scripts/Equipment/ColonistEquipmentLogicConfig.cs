/*
 * Creatable config asset for colonists that takes the humanoid default-equipment list and adds
 * nothing to it.
 */
using Game.Character.Scripts.Equipment.Base;
using UnityEngine;

namespace Game.Character.Scripts.Equipment
{
    [CreateAssetMenu(fileName = "ColonistEquipmentConfig", menuName = "Characters/Equipment/ColonistEquipmentConfig",
        order = 0)]
    public class ColonistEquipmentLogicConfig : BaseHumanoidEquipmentLogicConfig
    {
    }
}
