/*
 * Shows a weapon's secondary attack icon and description term. Each falls back to a serialized
 * default when the weapon config does not provide one. Configs that are not weapon configs return
 * without touching the view.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using I2.Loc;
using I2.Loc.Game.Combat.Scripts.UI;

using BaseWeaponConfig = Game.Combat.Scripts.Weapons_New.Weapons.BaseWeaponConfig;

using threads = System.Threading;
using unity_eng = UnityEngine;
using unity_ui = UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class WeaponSecondaryAttackDescriptionView : ViewUI<EquipmentItemConfig>
    {
        #region Editor
        [unity_eng.SerializeField] private unity_ui.Image m_icon;
        [unity_eng.SerializeField] private unity_eng.Sprite m_defaultSecondaryAttackSprite;
        [unity_eng.SerializeField] private TextTarget m_textTarget;
        [unity_eng.SerializeField] private LocalizedString m_defaultSecondaryDescLocKey;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, threads.CancellationToken cancellationToken)
        {            
            var weaponConfig = Data.EquipmentConfig as BaseWeaponConfig;

            if(weaponConfig == null)
            {
                return;
            }

            var icon = weaponConfig.SecondaryAttackIcon;
            // Unity's object truth test treats a missing or destroyed sprite as false, and the
            // default sprite is used in that case.
            m_icon.sprite = icon ? icon : m_defaultSecondaryAttackSprite;

            var uiData = weaponConfig.UiData;
            var descLocStr = m_defaultSecondaryDescLocKey.mTerm;

            // The default term stays when the description entry is missing or holds no localized
            // string.
            if(uiData.GetFirst(UiDataKey.SECONDARY_DESCRIPTION) != null &&
               uiData.GetFirst(UiDataKey.SECONDARY_DESCRIPTION).TryGetValue(out LocalizedString result))
            {
                descLocStr = result.mTerm;
            }

            // Passes the term string itself to the text target.
            m_textTarget.Set(descLocStr);
        }
    }
}
