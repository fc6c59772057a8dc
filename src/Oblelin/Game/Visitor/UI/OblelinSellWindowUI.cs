/*
 * Modal window for picking warehouse items to sell. On show it creates an OblelinSellItemHelper
 * over the warehouse storage, gives it to the sell list, and shows the helper's ProxyStorage in
 * the inventory view instead of the warehouse itself. Clicks move stacks from the inventory into
 * the sell list, and Sell All sells through the helper and rebuilds both views. The helper is
 * disposed and dropped when the component is disabled.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Visitor;
using UnityEngine.EventSystems;
using UnityEngine;

namespace Oblelin.Game.Visitor.UI
{
    public class OblelinSellWindowUI : UIModalWindow
    {
        [Header("inventory group")]
        [SerializeField] private StorageItemViewUI m_storageItemView;

        [Header("sell list group")]
        [SerializeField] private MovingItemListUI m_sellListUI;

        private OblelinSellItemHelper m_oblelinSellItemHelper;

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            var inventory = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            // The helper is stored and passed in one step; the next line reads its ProxyStorage,
            // so this must run first.
            m_sellListUI.Setup(m_oblelinSellItemHelper = new OblelinSellItemHelper(inventory, m_storageItemView.ItemStackSorter));

            m_storageItemView.Setup(m_oblelinSellItemHelper.ProxyStorage, GlobalUIConfig.Instance.DefaultItemTypeUIGroup);
        }

        private void OnEnable()
        {
            m_storageItemView.OnStorageItemClicked += OnInventoryItemClicked;
            m_storageItemView.OnStorageItemSetupFinish += OnInventoryItemSetupFinish;
            m_sellListUI.OnCloseButtonClicked += OnNotifyClosed;
            m_sellListUI.OnSellAllButtonClicked += OnSellAllButtonClicked;
        }

        private void OnDisable()
        {
            m_storageItemView.OnStorageItemClicked -= OnInventoryItemClicked;
            m_storageItemView.OnStorageItemSetupFinish -= OnInventoryItemSetupFinish;
            m_sellListUI.OnCloseButtonClicked -= OnNotifyClosed;
            m_sellListUI.OnSellAllButtonClicked -= OnSellAllButtonClicked;
            // The null check covers a disable with no earlier show, or a second disable after the
            // helper was already dropped.
            if (m_oblelinSellItemHelper != null)
            {
                m_oblelinSellItemHelper.Dispose();
                m_oblelinSellItemHelper = null;
            }
        }

        private void OnInventoryItemClicked(ItemStackInstance itemStackInstance, PointerEventData.InputButton buttonIndex)
        {
            // Empty or invalid stacks, equipment in use and not-for-sale items are never moved.
            if (ItemUtils.IsEmptyOrInvalid(itemStackInstance)
                || ItemUtils.IsEquipmentUsed(itemStackInstance)
                || itemStackInstance.Config.IsNotForSale)
            {
                return;
            }

            switch (buttonIndex)
            {
                case PointerEventData.InputButton.Left:
                    // A left click moves one unit; a right click calls the overload without a
                    // quantity argument.
                    m_oblelinSellItemHelper.MoveToSellList(itemStackInstance, 1);
                    break;
                case PointerEventData.InputButton.Right:
                    m_oblelinSellItemHelper.MoveToSellList(itemStackInstance);
                    break;
            }
        }

        private void OnInventoryItemSetupFinish(InventoryItemUI inventoryItemUI)
        {
            var quantityData = inventoryItemUI.Data.QuantityData;
            if (ItemUtils.IsEmpty(quantityData))
            {
                return;
            }

            // Greys out stacks that are not for sale or have a quantity of zero.
            inventoryItemUI.SetInteractable(!quantityData.Config.IsNotForSale
                                            && quantityData.Quantity != 0);
        }

        private void OnNotifyClosed()
        {
            RemoveWinodw();
        }

        private void OnSellAllButtonClicked()
        {
            // The inventory view is cleared before selling, and both views are rebuilt afterwards
            // from the helper's new state.
            m_storageItemView.Clear();
            m_oblelinSellItemHelper.SellAll();
            m_sellListUI.Clear(true, AnimationFactory.None);
            m_sellListUI.Setup(m_oblelinSellItemHelper);
            m_storageItemView.Setup(m_oblelinSellItemHelper.ProxyStorage, GlobalUIConfig.Instance.DefaultItemTypeUIGroup);
        }
    }
}
