/*
 * An item config linked to an equipment config. The item counts as a weapon when that link is a
 * BaseWeaponConfig, and before serialization the item's icon is copied to that weapon as its HUD
 * icon.
 */
using UnityEngine;
using Engine.OperationGraph;
using Game.Character.Scripts.Mastery;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Oblelin.Game.Item
{
    [CreateAssetMenu(fileName = "EquipmentItemConfig", menuName = "Oblelin/Item/EquipmentItemConfig")]
    public class EquipmentItemConfig: ItemConfig
    {
        [GraphIgnore]
        [SerializeField]
        BaseEquipmentConfig m_equipmentConfig;
        public BaseEquipmentConfig EquipmentConfig => m_equipmentConfig;

        public bool IsWeapon()
        {
            return EquipmentConfig is BaseWeaponConfig;
        }

        protected override void OnBeforeSerialize()
        {
            if (m_equipmentConfig is BaseWeaponConfig weaponConfig)
            {
                weaponConfig.SetHUDIcon(ItemIcon);
            }
        }
    }
}
