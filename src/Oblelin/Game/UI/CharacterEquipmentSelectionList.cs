/*
 * Lists the warehouse items that fit a chosen equipment slot as buttons and equips the clicked one
 * on the target character. Setup must run first; it stores the character and the warehouse
 * storage. Each RefreshEquipmentList call then picks the weapon list or the general list, clears
 * it, and fills it with the matching item stacks in sorted order. It also reports whether the list
 * is empty through the IsEmpty event.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Character.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    // List of equipment two column slots, pack of N equipments as equipment button
    public class CharacterEquipmentSelectionList : UIWidget
    {
        [SerializeField]
        [Header("Weapon")]
        private UIWidget m_weaponList;
        [SerializeField] private ListView m_weaponListContainer;

        [SerializeField] 
        [Header("Other")]
        private UIWidget m_equipmentList;
        [SerializeField] private ListView m_equipmentListContainer;
        [SerializeField] private EquipmentItemButton m_equipmentItemButtonPrefab;

        /// <summary>
        /// Sort criteria combined into one comparer; when none are set, the empty sorter is used.
        /// </summary>
        [SerializeField] private ItemCompareOptionPack[] m_itemSortOptions;

        private IComparer<ItemStackInstance> m_itemStackSorter;

        /// <summary>
        /// Builds a new sorter from the current options on every read, so changes to
        /// m_itemSortOptions take effect on the next refresh.
        /// </summary>
        public IComparer<ItemStackInstance> ItemStackSorter
        {
            get
            {
                if (m_itemSortOptions == null || m_itemSortOptions.Length == 0)
                {
                    m_itemStackSorter = StorageItemDefaultSorter.EmptySorter;
                }
                else
                {
                    m_itemStackSorter = new StorageItemDefaultSorter(new ItemComparerCombined(m_itemSortOptions));
                }
                
                return m_itemStackSorter;             
            }
        }

        /// <summary>
        /// Adds IsEmpty to the base events so RefreshEquipmentList can report an empty list.
        /// </summary>
        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.IsEmpty;

        private Entity m_target;
        private IStorage m_storage;

        public void Setup(Entity characterEntity)
        {
            m_target = characterEntity;
            m_storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
        }

        public void RefreshEquipmentList(EquipmentSlot slot)
        {
            ListView container = null;

            // Both weapon slots share the weapon list. Every other slot uses the general list, and
            // only the chosen list is shown.
            if (slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.SecondaryWeapon)
            {
                container = m_weaponListContainer;
                m_weaponList.Show();
                m_equipmentList.Hide();
            }
            else
            {
                container = m_equipmentListContainer;
                m_weaponList.Hide();
                m_equipmentList.Show();
            }
            
            ClearList(container);

            // The slot maps to an equipment type, and only warehouse stacks of that type are
            // collected.
            System.Type equipmentType = EquipmentAssignSystem.EQUIPMENT_TYPE[slot];

            List<ItemStackInstance> equipmentItemInstances = new List<ItemStackInstance>();
            m_storage.GetItemInstances(
                StorageExtension.IfEquipmentIsType(equipmentType),
                in equipmentItemInstances);
            equipmentItemInstances.Sort(ItemStackSorter);
            
            // IsEmpty is true when no stack matched, for example when there are zero items for the
            // slot, and it is set instantly.
            m_dispatcher.Dispatch(UIEvent.IsEmpty, equipmentItemInstances.Count < 1, instant: true);
            
            foreach (var equipmentItemInstance in equipmentItemInstances)
            {
                var equipmentButton = container.Add(m_equipmentItemButtonPrefab);

                equipmentButton.Setup(new EquipmentItemButton.DataPack(
                    equipmentItemInstance: equipmentItemInstance,
                    currentCharacter: m_target,
                    relatedSlot: slot
                ));

                // Each button captures its own stack and the slot. The foreach variable is new on
                // each pass, so each click refers to its own stack.
                equipmentButton.OnEquipmentClicked += () =>
                {
                    OnEquipmentConfirmed(equipmentItemInstance, m_target, slot);
                };
            }
        }

        private void ClearList(ListView listContainer)
        {
            listContainer.Clear();
        }

        private void OnEquipmentConfirmed(ItemStackInstance itemStackInstance, Entity entity, EquipmentSlot slot)
        {
            if (entity != m_target)
                return;
            
            // Nothing is equipped when the assign system rejects the stack for this character.
            if (!EquipmentAssignSystem.Instance.CanGiveEquipmentTo(itemStackInstance, m_target)) return;
            
            EquipmentAssignSystem.Instance.GiveEquipmentTo(itemStackInstance, m_target, slot);
        }
    }
}
