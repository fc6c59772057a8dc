/*
 * Displays one equipment item as a button bound through StateView data. UpdateState forwards the
 * DataPack to SetData, which fills the item view, binds a comparison tooltip, marks whether and by
 * whom the item is equipped, then dispatches the EquipState flags and the slot state. SetNone
 * shows an empty slot instead. Clicks are relayed through OnEquipmentClicked, which is cleared
 * together with the tooltip binder when the data is released.
 */
using System;
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using Oblelin.Game.Equipment;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine.EventSystems;

namespace Oblelin.Game.Character.UI
{
    public class EquipmentItemButton :
        StateView<EquipmentItemButton.DataPack, EquipmentSlot>,
        IUICustomEventProvider, IPointerClickHandler
    {
        public Type AdditionalEvents => typeof(EquipState);
        public UIEventDispatcher LinkedDispatcher => Dispatcher;
        [SerializeField] private ItemViewDispatcher m_itemViewDispatcher = null;
        [SerializeField] private TooltipElement m_tooltip = null;
        [SerializeField] private EquippedIconUI m_equippedIconUI = null;

        public event Action OnEquipmentClicked;

        private ItemStackInstance m_equipmentItemInstance = default;
        private EquipmentSlot m_slot = default;

        public void SetNone(EquipmentSlot slot)
        {
            // For an empty slot the tooltip is off and the IsEmpty and Equipped flags are set, so
            // no item state stays from earlier data.
            m_equipmentItemInstance = ItemStackInstance.Empty;
            m_slot = slot;
            m_tooltip.enabled = false;
            Dispatcher.Dispatch(EquipState.IsEmpty, true);
            Dispatcher.Dispatch(EquipState.Equipped, false);
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            this.SetData(Data.EquipmentItemInstance, Data.CurrentCharacter, Data.RelatedSlot);
        }

        private void SetData(ItemStackInstance equipmentItemInstance, Entity currentCharacter, EquipmentSlot relatedSlot)
        {
            m_equipmentItemInstance = equipmentItemInstance;
            m_slot = relatedSlot;
            m_itemViewDispatcher.Setup(m_equipmentItemInstance.QuantityData);

            // The item this character already has in the slot, which the tooltip shows for
            // comparison.
            var equippedInstance = EquipmentAssignSystem.Instance.GetEquippedItemInstance(currentCharacter, m_slot);
            m_tooltip.enabled = true;
            // The binder runs when the tooltip builds its content and passes an empty instance and
            // false when nothing valid is equipped. It reads m_equipmentItemInstance at that later
            // moment but uses equippedInstance as captured here.
            m_tooltip.SetBinder(go =>
            {
                go.ISetup(new EquipmentTooltipUIData(
                    currentCharacter,
                    m_equipmentItemInstance,
                    (!equippedInstance.IsEmptyOrInvalid()) ? equippedInstance : ItemStackInstance.Empty,
                    !equippedInstance.IsEmptyOrInvalid()
                ));
            });

            EquipmentUserInfo equipInfo;
            // If no character has this item assigned, the lookup leaves equipInfo null.
            EquipmentAssignSystem.Instance.AssignedEquipment.TryGetValue(m_equipmentItemInstance.InstanceID, out equipInfo);

            if (equipInfo != null)
            {
                bool hasCornerUI = false;
                bool isFirstCorner = true;
                // Only the primary and secondary weapon slots get a corner marker: the first
                // corner for primary, the second for secondary.
                if (equipInfo.Slot == EquipmentSlot.PrimaryWeapon)
                {
                    hasCornerUI = true;
                    isFirstCorner = true;
                }
                else if (equipInfo.Slot == EquipmentSlot.SecondaryWeapon)
                {
                    hasCornerUI = true;
                    isFirstCorner = false;
                }

                // If this character has the item equipped, only its own marker is shown; if
                // another character has it, that character's portrait from
                // CharacterPortraitManager is shown.
                if (equipInfo.Entity == currentCharacter)
                {
                    m_equippedIconUI.SetStates(true, hasCornerUI, isFirstCorner);
                }
                else
                {
                    m_equippedIconUI.SetStates(false, hasCornerUI, isFirstCorner);
                    m_equippedIconUI.SetHead(MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(equipInfo.Entity));
                }
            }
            Dispatcher.Dispatch(EquipState.IsEmpty, false);
            Dispatcher.Dispatch(EquipState.Equipped, (equipInfo != null));
            // The dark mask marks items that cannot be given to this character.
            bool canBeEquipped = EquipmentAssignSystem.Instance.CanGiveEquipmentTo(m_equipmentItemInstance, currentCharacter);
            Dispatcher.Dispatch(EquipState.HasDarkMask, !canBeEquipped);
            // The cast requires the item's config to be an EquipmentItemConfig; any other config
            // throws InvalidCastException here.
            bool isWeapon = ((EquipmentItemConfig)m_equipmentItemInstance.Config).EquipmentConfig is BaseWeaponConfig;
            Dispatcher.Dispatch(EquipState.IsWeapon, isWeapon);

            Dispatcher.SetState(m_slot, false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnEquipmentClicked?.Invoke();
        }

        protected override void OnDataRelease(DataPack data)
        {
            base.OnDataRelease(data);
            // The handlers and the tooltip binder belong to the released data, so they are dropped
            // with it.
            OnEquipmentClicked = null;
            m_tooltip.SetBinder(null);
        }

        public struct DataPack
        {
            public ItemStackInstance EquipmentItemInstance;
            public Entity CurrentCharacter;
            public EquipmentSlot RelatedSlot;

            public DataPack(ItemStackInstance equipmentItemInstance, Entity currentCharacter, EquipmentSlot relatedSlot)
            {
                EquipmentItemInstance = equipmentItemInstance;
                CurrentCharacter = currentCharacter;
                RelatedSlot = relatedSlot;
            }
        }

        /// <summary>
        /// Event types this provider adds through AdditionalEvents; each value is a distinct power
        /// of two.
        /// </summary>
        private enum EquipState
        {
            IsEmpty = 524288,
            Equipped = 1048576,
            HasDarkMask = 2097152,
            IsWeapon = 4194304,
        }
    }
}
