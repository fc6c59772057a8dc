/*
 * Lets the player pick one of several item type groups and publishes the chosen type mask. Setup
 * wraps the groups in a selection list, hands it to the selection group UI and selects the first
 * entry. Each selection callback stores that group's mask and raises OnCurrentSelectedMaskChanged.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemMaskSelectorUI : MonoBehaviour
    {
        [SerializeField]
        private OblelinSelectionGroup m_selectionGroupUI;

        private ISelectionList m_list = null;

        public event Action<ItemTypeMask> OnCurrentSelectedMaskChanged;

        public ISelectionList InnerSelectionList => m_list;
        public ItemTypeMask CurrentSelectedMask { get; private set; }

        public void Setup(IEnumerable<ItemTypeFlagsGroup> itemTypeMaskslist)
        {
            m_list = new SelectionList<ItemTypeFlagsGroup>(itemTypeMaskslist, OnItemMasksSelected);
            m_selectionGroupUI.Setup(m_list);
            m_list.SelectFirst();
        }
        private void OnItemMasksSelected(ItemTypeFlagsGroup typeMasks, bool selected)
        {
            // The selected flag is not read; every callback overwrites the mask and raises the
            // event.
            CurrentSelectedMask = typeMasks.TypeMasks;

            OnCurrentSelectedMaskChanged?.Invoke(CurrentSelectedMask);
        }
    }
}
