/*
 * Modal window where warehouse items are placed on the shop shelf for a building. Setup stores the
 * building and builds a filtered proxy storage from the warehouse. It then creates one shelf slot
 * per shop capacity and redraws everything. Inventory clicks and shelf slot events each make one
 * ShopManager call, and only a successful call leads to RefreshAll, which redraws the shelf, the
 * visitor preferences and the capacity readout. Button and inventory listeners are attached on
 * show and detached on hide.
 */
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.BaseCamp.Economy;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI
{
    public class VisitorShopUI : UIModalWindow
    {
        [SerializeField] OblelinButton m_closeButton;
        [SerializeField] VisitorShopShelfItem m_shelfItemPrefab;
        [SerializeField] ItemViewDispatcher m_preferenceItemPrefab;
        [SerializeField] ListView m_shopShelfList;
        [SerializeField] ListView m_preferenceList;
        [SerializeField] StorageItemViewUI m_inventoryView;
        [SerializeField] TextTarget m_currentTMP;
        [SerializeField] TextTarget m_totalCapacityTMP;
        [SerializeField] OblelinButton m_returnAllButton;
        [SerializeField] ItemTypeFlagsGroup[] m_itemTypeFlags;
        [SerializeField] EntityViewDispatcher m_buildingHeader;
        
        /// <summary>
        /// Set in Setup and used for pricing, the header and tooltips, so Setup must run before any
        /// refresh.
        /// </summary>
        Entity m_building;
        /// <summary>
        /// Result of PartialClone over the warehouse with ItemTypeMask.SellItem. It is built once
        /// per Setup and only used to cap shelf amounts in GetSellItem.
        /// </summary>
        IStorage m_proxyStorage;
        
        int CalculateCurrentItemUnitPrice(ItemConfig itemConfig)
        {
            return ItemPriceHelper.CalcShopSellingPrice(itemConfig.Cost, m_building);
        }

        /// <summary>
        /// Caps the selectable amount at the smaller of the stored quantity and one default stack.
        /// For example, 30 in storage with a stack size of 20 gives 20. The range is built from 1
        /// and that count, with the unit price passed twice.
        /// </summary>
        ItemQuantityRange GetSellItem(ItemQuantity itemQuantity, IStorage storage)
        {
            int count = Mathf.Min(storage.GetQuantity(itemQuantity), itemQuantity.Config.DefaultStackSize);
            int itemCost = CalculateCurrentItemUnitPrice(itemQuantity.Config);
            return new ItemQuantityRange(itemQuantity, 1, count, itemCost, itemCost);
        }
        
        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            RegisterListener();
        }
        
        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            RemoveListener();
        }

        public void Setup(Entity building)
        {
            m_building = building;
            m_buildingHeader.Setup(m_building);
            var warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse) as CombinedStorage;
            // The cast assumes the warehouse storage is a CombinedStorage, since PartialClone is
            // called on it.
            m_proxyStorage = warehouse.PartialClone(ItemTypeMask.SellItem);
            
            // The inventory view is given the real warehouse storage, not the proxy, so it shows
            // live contents.
            m_inventoryView.Setup(Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse), m_itemTypeFlags);
            InitShelfItems();
            RefreshAll();
        }

        void RefreshAll()
        {
            RefreshShelfItems();
            RefreshPreference();
            RefreshCapacity();
        }
        
        /// <summary>
        /// Creates exactly as many slots as the shop storage's MaxCapacity, starts each one
        /// cleared, and subscribes the window to its cart events. RemoveListener later detaches
        /// these handlers.
        /// </summary>
        void InitShelfItems()
        {
            m_shopShelfList.Clear();
            var capacity = Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory).MaxCapacity;
            for (int i = 0; i < capacity; i++)
            {
                var item =  m_shopShelfList.Add(m_shelfItemPrefab);
                item.Clear(true, AnimationFactory.None);
                item.OnShopCartItemAdded += OnShopItemAdded;
                item.OnShopCartItemRemoved += OnShopItemRemoved;
            }
        }
        
        /// <summary>
        /// Fills slots in order with the ShopManager's current items and stops once the slots run
        /// out. Any slots left over are then cleared, so an item removed from the shop no longer
        /// shows on the shelf.
        /// </summary>
        void RefreshShelfItems()
        {
            int i = 0;
            foreach (var shopItem in Singleton<ShopManager>.Instance.GetShopItems())
            {
                if(i >= m_shopShelfList.Count)
                {
                    break;
                }

                if (m_shopShelfList[i] is not VisitorShopShelfItem item)
                {
                    continue;
                }
                
                // Each slot's selectable amount is capped against the proxy storage rather than
                // the shop contents.
                var sellItem = GetSellItem(shopItem, m_proxyStorage);
                item.Setup((sellItem, m_building));
                ++i;
            }

            var capacity = Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory).MaxCapacity;
            for (int j = i; j < capacity; j++)
            {
                if (m_shopShelfList[j] is VisitorShopShelfItem item)
                {
                    item.Clear(false, AnimationFactory.None);
                }
            }
        }

        /// <summary>
        /// Rebuilt from scratch each refresh: one item view per preference entry, whose key is the
        /// item config and whose value is the quantity.
        /// </summary>
        void RefreshPreference()
        {
            m_preferenceList.Clear();
            foreach (var pair in Singleton<ShopManager>.Instance.GetVisitorPreferences())
            {
                var itemDispatcher = m_preferenceList.Add(m_preferenceItemPrefab);
                var itemQuantity = new ItemQuantity(pair.Key, pair.Value);
                itemDispatcher.Setup(itemQuantity);
                // The tooltip gets the quantity both with and without the building, as the shelf
                // slots do.
                itemDispatcher.GetComponent<TooltipElement>().SetBinder(go =>
                {
                    go.ISetup((itemQuantity, m_building));
                    go.ISetup(itemQuantity);
                });
            }
        }
        
        void RefreshCapacity()
        {
            var shopStorage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory);
            m_currentTMP.Set(shopStorage.UsedCapacity);
            m_totalCapacityTMP.Set(shopStorage.MaxCapacity);
            // Return All is only clickable while the shop holds something.
            m_returnAllButton.Interactable = shopStorage.UsedCapacity > 0;
        }
        
        /// <summary>
        /// Redraws only when the ShopManager reports that it cleared the shop.
        /// </summary>
        public void OnReturnAllClicked()
        {
            if (Singleton<ShopManager>.Instance.TryClearShop())
            {
                RefreshAll();
            }
        }

        /// <summary>
        /// Equipment currently in use and items marked not for sale are ignored. A left click moves
        /// one unit, a right click calls the overload without an amount, and any other button
        /// returns without a refresh.
        /// </summary>
        void OnItemClicked(ItemStackInstance itemStackInstance, UnityEngine.EventSystems.PointerEventData.InputButton buttonIndex)
        {
            if (ItemUtils.IsEquipmentUsed(itemStackInstance) || itemStackInstance.Config.IsNotForSale)
            {
                return;
            }
            
            switch(buttonIndex)
            {
                case PointerEventData.InputButton.Left:
                    Singleton<ShopManager>.Instance.TryMoveItemIntoShop(itemStackInstance, 1);
                    break;
                case PointerEventData.InputButton.Right:
                    Singleton<ShopManager>.Instance.TryMoveItemIntoShop(itemStackInstance);
                    break;
                default:
                    return;
            }
            
            RefreshAll();
        }
        
        /// <summary>
        /// Takes the slot's item, replaces its quantity with the delta from the slot, and asks the
        /// ShopManager to add that many. For example, raising 3 to 5 requests 2 more.
        /// </summary>
        void OnShopItemAdded(VisitorShopShelfItem itemUI, int amount)
        {
            if(itemUI.IsEmpty)
            {
                return;
            }
            
            var quantity = itemUI.ItemData.ExtractItemQuantity();
            quantity.Quantity = amount;
            if (Singleton<ShopManager>.Instance.TryAddItemIntoShop(quantity))
            {
                RefreshAll();
            }
        }

        /// <summary>
        /// Mirrors OnShopItemAdded with a removal request. A right-click on a slot passes its whole
        /// current amount.
        /// </summary>
        void OnShopItemRemoved(VisitorShopShelfItem itemUI, int amount)
        {
            if(itemUI.IsEmpty)
            {
                return;
            }
            
            var quantity = itemUI.ItemData.ExtractItemQuantity();
            quantity.Quantity = amount;
            if (Singleton<ShopManager>.Instance.TryRemoveItemFromShop(quantity))
            {
                RefreshAll();
            }
        }

        void RegisterListener()
        {
            m_inventoryView.OnStorageItemClicked += OnItemClicked;
            m_returnAllButton.OnClick.AddListener(OnReturnAllClicked);
            m_closeButton.OnClick.AddListener(RemoveWinodw);
        }
        
        /// <summary>
        /// Besides the button and inventory handlers, this detaches the shelf slot handlers that
        /// InitShelfItems attached.
        /// </summary>
        void RemoveListener()
        {
            m_inventoryView.OnStorageItemClicked -= OnItemClicked;
            m_returnAllButton.OnClick.RemoveListener(OnReturnAllClicked);
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
            // Walks the live list count rather than the shop capacity, and skips any entry that is
            // not a shelf slot.
            var amount = m_shopShelfList.Count;
            for (int i = 0; i < amount; i++)
            {
                if(m_shopShelfList[i] is not VisitorShopShelfItem item)
                {
                    continue;
                }

                item.OnShopCartItemAdded -= OnShopItemAdded;
                item.OnShopCartItemRemoved -= OnShopItemRemoved;
            }
        }
    }
}
