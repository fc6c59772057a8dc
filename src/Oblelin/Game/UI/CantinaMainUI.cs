/*
 * Drives the cantina window. It lists stored cuisine plus preferred dishes not yet in stock,
 * compares the total stored food with the number of canteen customers, and queues productions that
 * take ingredients from the warehouse and deliver to the cantina storage. Setup caches the
 * provider, storage, preferences and customer count, wires the child widgets, then builds both
 * lists. The show hooks subscribe to button, selector and provider events, and OnHideBegin removes
 * them before releasing the provider. Each queue change or new order reruns RefreshStorage and
 * RefreshMenu.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using Oblelin.Game.UI.Production;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CantinaMainUI : UIModalWindow, IUICustomEventProvider
    {
        private enum AdditionalUIState
        {
            /// <summary>
            /// Raised by RefreshStorage when stored food covers every canteen customer.
            /// </summary>
            FoodSufficient = 1 << 20
        }
        
        private static readonly Type _additionalEvents = typeof(AdditionalUIState);
        
        public Type AdditionalEvents => _additionalEvents;
        [SerializeField] private OblelinButton m_closeButton;
        [SerializeField] private EntityViewDispatcher m_buildingViewDispatcher;
        [SerializeField] private ProductionPointInfoUI m_productionPointInfoUI;

        [Header("manual production list")]
        [SerializeField] private ManualCraftModuleUI m_manualTab;
        [SerializeField] private ProductionSelectUI m_productionSelector;

        [SerializeField] private CantinaFridgeItem m_fridgePrefab;
        [SerializeField] private ListView m_fridgeListView;
        [SerializeField] private TextTarget m_currentFoodCount;
        [SerializeField] private TextTarget m_currentCustomerCount;
        [SerializeField] private LocalizedString m_queueFullErrorMessage;
        
        private ProductionDataProvider m_productionDataProvider;
        private IStorage m_cantinaStorage;
        /// <summary>
        /// Captured once in Setup along with the customer count below, and reused on every refresh,
        /// while RefreshStorage reloads the storage contents and the preference dictionary itself.
        /// </summary>
        private IReadOnlyCollection<ItemQuantity> m_cantinaPreferenceList;
        private int m_canteenCustomersNumber;
        private int m_totalStorageFood;
        
        public void Setup(ProductionDataProvider productionDataProvider)
        {
            m_productionDataProvider = productionDataProvider;
            m_cantinaStorage = InventorySystem.Instance.GetStorage(StorageType.Cantina);
            m_cantinaPreferenceList = GetPreference();
            var canteenCustomers = CreateProductionHelper.GetCanteenCustomers();
            m_canteenCustomersNumber = canteenCustomers.Count;
            
            m_buildingViewDispatcher.Setup(m_productionDataProvider.ParentBuildingEntity);
            m_productionPointInfoUI.Setup(m_productionDataProvider.PointDataProvider);
            m_manualTab.Setup(m_productionDataProvider);
            // The selector receives two callbacks: IsMenuDisplayed, which admits every recipe, and
            // GetMenuPriority, which ranks the recipes the cantina still lacks.
            m_productionSelector.Setup(m_productionDataProvider, m_productionDataProvider.ParentBuildingEntity, IsMenuDisplayed, GetMenuPriority);
            RefreshMenu();
            RefreshStorage();
        }

        protected override void OnShown()
        {
            base.OnShown();

            // Each of these events rebuilds the fridge list; OnHideBegin detaches the same four
            // handlers.
            m_productionDataProvider.OnProductionCanceled += OnQueueUpdated;
            m_productionDataProvider.OnProductionCountChanged += OnQueueUpdated;
            m_productionDataProvider.OnProductionCompleted += OnQueueUpdated;
            m_productionDataProvider.OnProductionQueueUpdate += RefreshStorage;
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            
            m_closeButton.OnClick.AddListener(RemoveWinodw);
            m_productionSelector.OnProductionConfigSelected += OnProductionConfigSelected;
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();

            m_productionDataProvider.OnProductionQueueUpdate -= RefreshStorage;
            m_productionDataProvider.OnProductionCompleted -= OnQueueUpdated;
            m_productionDataProvider.OnProductionCanceled -= OnQueueUpdated;
            m_productionDataProvider.OnProductionCountChanged -= OnQueueUpdated;
            m_productionSelector.OnProductionConfigSelected -= OnProductionConfigSelected;

            // The provider is destroyed only after this window's handlers are removed from it.
            // Because OnShown subscribes to m_productionDataProvider, a new Setup must come before
            // the next show.
            if (m_productionDataProvider != null)
            {
                m_manualTab.UnBindProvider();
                m_productionDataProvider.Destroy();
            }

            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
            UITooltipManager.Hide(this);
        }
        
        
        private void RefreshMenu()
        {
            m_productionSelector.RefreshList();
        }

        /// <summary>
        /// Returns 1 when the recipe's first result is a preferred item whose wanted quantity
        /// exceeds the amount queued plus the amount the cantina already stores, and 0 otherwise.
        /// For example, a preference of 5 with 2 queued and 2 stored gives 5 &gt; 4, so 1; with 3
        /// stored it gives 5 &gt; 5, which is false, so 0.
        /// </summary>
        private int GetMenuPriority(ProductionConfig product)
        {
            foreach (var preference in m_cantinaPreferenceList)
            {
                if (product.FirstResultItem.ItemID == preference.ItemID)
                {
                    int queueProductionCount = m_productionDataProvider.GetQueueProductionCount(product.FirstResultItem.Config);
                    int cantinaStorageCount = InventorySystem.Instance.GetStorage(StorageType.Cantina).GetQuantity(preference.ItemID.IfItemConfigIdMatch());
                    if (preference.Quantity > queueProductionCount + cantinaStorageCount)
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        private bool IsMenuDisplayed(ProductionConfig product)
        {
            return true;
        }

        /// <summary>
        /// Turns the preference dictionary, keyed by item config with the wanted quantity as its
        /// value, into ItemQuantity entries in a list sized up front to the dictionary's count.
        /// </summary>
        private IReadOnlyCollection<ItemQuantity> GetPreference()
        {
            var preferenceList = CreateProductionHelper.GetPreferenceDict();
            List<ItemQuantity> tempList = new List<ItemQuantity>(preferenceList.Count);

            foreach (var preference in preferenceList)
            {
                tempList.Add(new ItemQuantity()
                {
                    Config = preference.Key,
                    Quantity = preference.Value
                });
            }
            
            return tempList;
        }

        /// <summary>
        /// Rebuilds the fridge list in two passes. The first pass adds a row for each cuisine stack
        /// in cantina storage, pairs it with its preferred quantity (0 if not preferred) and sums
        /// the quantities into m_totalStorageFood. The second pass adds a zero-stock row for each
        /// preferred item absent from storage, but only when the provider returns a related
        /// production for it.
        /// </summary>
        private void RefreshStorage()
        {
            m_totalStorageFood = 0;
            var preferenceList = CreateProductionHelper.GetPreferenceDict();
            List<ItemStackInstance> itemStackInstances = new List<ItemStackInstance>();
            m_cantinaStorage.GetItemInstances(item => item.Config.ItemType == ItemType.Cuisine, in itemStackInstances);
            m_fridgeListView.Clear();

            // Records the ids seen in storage so the second pass can skip preferred items that are
            // already listed.
            List<ConfigId> tempConfigIdList = new List<ConfigId>();
            for (int i = 0, count = itemStackInstances.Count; i < count; i++)
            {
                var itemStackInstance = itemStackInstances[i];
                var itemId = itemStackInstance.ItemConfigId;
                tempConfigIdList.Add(itemId);
                var pack = m_productionDataProvider.GetRelatedProduction(itemId);
                var itemQuantity = new ItemQuantity(itemStackInstance.ItemConfigId, itemStackInstance.Quantity);
                var item = m_fridgeListView.Add(m_fridgePrefab);
                if (!preferenceList.TryGetValue(itemStackInstance.Config, out var requiredFood))
                {
                    requiredFood = 0;
                }
                item.Setup(new CantinaFridgeData(itemQuantity, requiredFood, m_productionDataProvider, pack));
                item.Show();
                m_totalStorageFood += itemStackInstance.Quantity;
            }

            foreach (var preference in m_cantinaPreferenceList)
            {
                var itemID = preference.ItemID;
             
                if (!tempConfigIdList.Contains(itemID))
                {
                    var pack = m_productionDataProvider.GetRelatedProduction(itemID);
                    if (pack)
                    {
                        int quantity = preference.Quantity;
                        var item = m_fridgeListView.Add(m_fridgePrefab);
                        item.Setup(new CantinaFridgeData(new ItemQuantity(itemID, 0), quantity, m_productionDataProvider, pack));
                        item.Show();
                    }
                }
            }

            m_currentFoodCount.Set(m_totalStorageFood);
            m_currentCustomerCount.Set(m_canteenCustomersNumber);
            // True when customers do not outnumber stored food. For example, 4 customers and 4
            // dishes gives true, while 5 customers and 4 dishes gives false.
            m_dispatcher.Dispatch(AdditionalUIState.FoodSufficient, m_canteenCustomersNumber <= m_totalStorageFood);
        }

        /// <summary>
        /// Ignores the click silently when the warehouse lacks the ingredients for one run.
        /// Otherwise it queues one run if the provider accepts it, taking ingredients from the
        /// warehouse and sending the output to the cantina. If the provider refuses, it shows the
        /// queue-full cursor message.
        /// </summary>
        private void OnProductionConfigSelected(ProductionConfig productionConfig)
        {
            if (!m_productionDataProvider.HasRequiredItems(productionConfig, 1, StorageType.Warehouse))
            {
                return;
            }
            
            if (m_productionDataProvider.CanAddProduction(productionConfig, 1, StorageType.Warehouse, StorageType.Warehouse))
            {
                m_productionDataProvider.AddProduction(productionConfig, StorageType.Warehouse, StorageType.Cantina);
                // Refreshed at once so the priorities and fridge rows include the new order
                // without waiting for a provider event.
                RefreshMenu();
                RefreshStorage();
            }
            else
            {
                UITooltipManager.ShowCursorMessage(Oblelin.Engine.SingletonScriptableObject<GlobalUIConfig>.Instance.ErrorCursorTooltip, m_queueFullErrorMessage);
            }
        }

        /// <summary>
        /// The slot index is not needed; any change to the queue rebuilds both lists.
        /// </summary>
        private void OnQueueUpdated(int queueSlot)
        {
            RefreshStorage();
            RefreshMenu();
        }
    }
}
