/*
 * Shows a shop notification when a store exists but the shop inventory is empty, and removes it
 * otherwise. RefreshInfo looks for a store building with a shelf child, then checks the shop
 * inventory's used capacity. The single entry built in Awake is either offered, or its context,
 * this provider, is passed for removal. Building events refresh after two yields; shop item
 * changes refresh at once.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Localization;
using Oblelin.Game.Storage;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class ShopInfoProvider : BaseOverviewInfoProvider
    {
        /// <summary>
        /// Matches every entity with a StoreBuildingComponent; the static wrapper is shared across
        /// instances.
        /// </summary>
        private static EntityQueryWrapper m_shopBuildingQuery = new(() =>
        {
            EntityQueryDesc queryDesc = new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<StoreBuildingComponent>()
                }
            };

            return ECS.GetEntityQuery(queryDesc);
        });

        [SerializeField] private LocalizationStringParmPack m_locPack;

        /// <summary>
        /// Built once in Awake with this provider as its context, so the same context can be added
        /// or removed on every refresh.
        /// </summary>
        private OverviewNotificationEntryPack m_pack;
        /// <summary>
        /// Reused between refreshes and cleared at the start of each one; it holds at most this
        /// provider.
        /// </summary>
        private HashSet<object> m_contextToRemove = new HashSet<object>();

        public override void RefreshInfo()
        {
            m_currentValidPack.Clear();
            m_contextToRemove.Clear();

            // Query shop building
            if (!m_shopBuildingQuery.Query.IsEmpty)
            {
                // A store building counts only when one of its child entities has a shelf; the
                // loop stops at the first match.
                bool shopBuildingFound = false;
                var shopBuildingArray = m_shopBuildingQuery.Query.ToEntityArray(Unity.Collections.Allocator.Temp);
                var numShopBuilding = shopBuildingArray.Length;

                for (int iBuilding = 0; iBuilding < numShopBuilding; ++iBuilding)
                {
                    if (IsStore(shopBuildingArray[iBuilding]))
                    {
                        shopBuildingFound = true;
                        break;
                    }
                }

                shopBuildingArray.Dispose();

                if (shopBuildingFound)
                {
                    var shelfInventory = Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory);

                    // When no shop inventory is returned, neither an entry nor a removal is sent,
                    // so NotifyRefresh gets two empty sets.
                    if (shelfInventory != null)
                    {
                        // Any used capacity counts as stocked; only zero shows the notification.
                        if (shelfInventory.UsedCapacity > 0)
                        {
                            // We have some offers, hide the notification
                            m_contextToRemove.Add(this);
                        }
                        else
                        {
                            // Add notification
                            m_currentValidPack.Add(m_pack);
                        }
                    }
                }
                else
                {
                    // No store with a shelf exists, so the notification is removed.
                    m_contextToRemove.Add(this);
                }
            }
            else
            {
                // No store building at all also removes the notification.
                m_contextToRemove.Add(this);
            }

            NotifyRefresh(m_currentValidPack, m_contextToRemove);
        }

        /// <summary>
        /// Walks the building's ChildEntityGroup buffer and returns true at the first child with a
        /// ShelfComponent; an empty buffer returns false.
        /// </summary>
        private bool IsStore(Entity buildingEntity)
        {
            var childGroupArray = ECS.GetDynamicBuffer<ChildEntityGroup>(buildingEntity);
            var numChildGroup = childGroupArray.Length;

            for (int iChild = 0; iChild < numChildGroup; ++iChild)
            {
                if (ECS.Has<ShelfComponent>(childGroupArray[iChild].Value))
                {
                    return true;
                }
            }

            return false;
        }

        private void Awake()
        {
            m_pack = new OverviewNotificationEntryPack(new OverviewNotificationEntry(InfoLevel, m_locPack), this);
        }

        #region Event handling

        protected override void OnEnable()
        {
            base.OnEnable();

            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);

            EventBus.AddListener<StorageItemChangeData>(StorageEvents.SHOP_ITEM_ADDED, OnShopItemChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.SHOP_ITEM_REMOVED, OnShopItemChanged);
        }

        /// <summary>
        /// Every building addition or removal triggers a refresh; no building type filter is
        /// applied here.
        /// </summary>
        private void OnBuildingInstantiated(BuildingController buildingController)
        {
            HackyDelayRefresh();
        }

        private void OnBuildingRemoved(EntityConfig buildingConfig)
        {
            HackyDelayRefresh();
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);

            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.SHOP_ITEM_ADDED, OnShopItemChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.SHOP_ITEM_REMOVED, OnShopItemChanged);
        }

        /// <summary>
        /// Shop item changes refresh immediately, without the delay used for building events.
        /// </summary>
        private void OnShopItemChanged(StorageItemChangeData eventData)
        {
            RefreshInfo();
        }

        /// <summary>
        /// The enabled check skips the refresh if the component was disabled while the two yields
        /// were pending.
        /// </summary>
        private async void HackyDelayRefresh()
        {
            // Need to wait a few frames, otherwise might miss the ECS changes that were just applied
            await Task.Yield();
            await Task.Yield();

            if (enabled)
            {
                RefreshInfo();
            }
        }

        #endregion
    }
}
