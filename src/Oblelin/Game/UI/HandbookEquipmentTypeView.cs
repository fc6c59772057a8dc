/*
 * Shows the localized subtype of an equipment item in the handbook. Weapons show a weapon type,
 * and all other equipment shows a slot read from the equipment-type UI data.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Localization;
using Game.Combat.Scripts.Equipment.Base;
using I2.Loc.Game.Combat.Scripts.UI;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class HandbookEquipmentTypeView : ViewUI<HandbookItemData>
    {
        [SerializeField] private TextTarget m_textTarget;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            if (Data.ItemData is EquipmentItemConfig itemData)
            {
                // This is looked up for every equipment item but is read only in the non-weapon
                // branch.
                var uiData = itemData.EquipmentConfig.UiData.GetFirst(UiDataKey.EQUIPMENT_TYPE);
                if (itemData.EquipmentConfig is BaseWeaponConfig weaponConfig)
                {
                    // Any weapon that is not a PistolWeaponConfig falls back to PISTOL, because
                    // only pistol configs supply a WeaponType here.
                    var equipmentWeaponType = WeaponType.PISTOL;
                    if (weaponConfig is PistolWeaponConfig pistol)
                    {
                        equipmentWeaponType = pistol.WeaponType;
                    }
                    m_textTarget.Set(equipmentWeaponType.GetSubtypeLocalization());
                }
                else
                {
                    // Armor is the fallback when the UI data is missing, is not gear-type data, or
                    // holds no slot value.
                    var equipmentSlot = EquipmentSlot.Armor;
                    if (uiData is GearTypeEnumUiData gearData
                        && gearData.TryGetValue(out EquipmentSlot slot))
                    {
                        equipmentSlot = slot;
                    }
                    m_textTarget.Set(equipmentSlot.GetSubtypeLocalization());
                }
            }
        }
    }
}
