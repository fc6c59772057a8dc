/*
 * Overlay on an inventory slot that marks equipment already assigned to a character. It shows the
 * lock overlay with that character's portrait and hides the overlay otherwise. The assignment
 * lookup is keyed by the item's InstanceID in EquipmentAssignSystem.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class InventoryItemLockViewUI : ViewUI<ItemStackInstance>
    {
        [SerializeField]
        private Image m_lockerIcon;
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var item = Data;
            // Items that are not equipment can never be assigned, so the overlay is hidden without
            // a lookup.
            if (!item.IsEquipment)
            {
                m_canvasGroup.alpha = 0;
                return;
            }

            bool isEquipped = Singleton<EquipmentAssignSystem>.Instance.AssignedEquipment.ContainsKey(item.InstanceID);
            m_canvasGroup.alpha = isEquipped ? 1 : 0;

            // When the item is not equipped, the sprite is left unchanged, because the zero alpha
            // already hides it.
            if (isEquipped)
            {
                var equipmentUserInfo = Singleton<EquipmentAssignSystem>.Instance.AssignedEquipment[item.InstanceID];
                var icon = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(equipmentUserInfo.Entity);
                m_lockerIcon.sprite = icon;
            }
        }
    }
}
