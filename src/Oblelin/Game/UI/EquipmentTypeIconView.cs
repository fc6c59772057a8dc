/*
 * Picks the tooltip icon for an equipment config from the global UI config. Weapon configs get a
 * weapon icon looked up by weapon type. Any other config gets an equipment icon chosen by the slot
 * stored in the config's equipment type UI data, with Armor used when no slot can be read.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;

using Configs_UIs = I2.Loc.Game.Combat.Scripts.UI;

using threads = System.Threading;
using unity_eng = UnityEngine;
using unity_ui = UnityEngine.UI;
using EquipmentSlot = Game.Combat.Scripts.Equipment.Base.EquipmentSlot;
using BaseWeaponConfig = Game.Combat.Scripts.Weapons_New.Weapons.BaseWeaponConfig;
using WeaponType = Game.Combat.Scripts.Weapons_New.Weapons.WeaponType;
using PistolWeaponConfig = Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeaponConfig;

namespace Oblelin.Game.UI
{
    public class EquipmentTypeIconView : ViewUI<EquipmentItemConfig>
    {
        #region Editor
        [unity_eng.SerializeField] private unity_ui.Image m_icon;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, threads.CancellationToken cancellationToken)
        {      
            // Only the non-weapon branch reads this entry; weapons ignore it.
            var data = Data.EquipmentConfig.UiData.GetFirst(Configs_UIs.UiDataKey.EQUIPMENT_TYPE);
            var weaponConfig = Data.EquipmentConfig as BaseWeaponConfig;
            
            if(weaponConfig != null)
            {
                // Pistol is the fallback type for weapon configs that are not the pistol config
                // class. For that class, the weapon type is read from the config.
                var weaponType = WeaponType.PISTOL;

                if(weaponConfig is PistolWeaponConfig pistol)
                {
                    weaponType = pistol.WeaponType;
                }

                // The icon is looked up by the weapon type's integer value.
                m_icon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetWeaponTooltipIcon((int)weaponType);
            }
            else
            {                
                var equipmentDataType = data as Configs_UIs.GearTypeEnumUiData;     
                // Armor is used when the UI data entry is missing, is not gear type data, or holds
                // no slot.
                var equipmentType = EquipmentSlot.Armor;

                if(equipmentDataType != null && 
                    equipmentDataType.TryGetValue(out EquipmentSlot resultType))
                {
                    equipmentType = resultType;
                }

                m_icon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetEquipmentTooltipIcon(equipmentType);
            }
        }
    }
}
