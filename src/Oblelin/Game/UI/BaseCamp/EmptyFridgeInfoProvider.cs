/*
 * Shows a single fixed notification while at least one cantina entity exists and the Cantina
 * storage holds nothing. Awake builds that one pack around a private context object and puts the
 * context into m_contextSet. RefreshInfo then chooses which set to pass as the second argument of
 * NotifyRefresh. Fridge item changes always schedule a refresh, while building built and removed
 * events do so only for buildings carrying CantinaComponent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.Localization;
using Oblelin.Game.Storage;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class EmptyFridgeInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        /// <summary>
        /// Passed as the second NotifyRefresh argument while the notification is active, so no
        /// context is listed there.
        /// </summary>
        private HashSet<object> m_emptySet = new HashSet<object>();
        private OverviewNotificationEntryPack m_pack;
        private readonly object m_context = new object();

        public override void RefreshInfo()
        {
            // Example: with two cantinas and UsedCapacity 0 the pack is added. With no cantina, or
            // UsedCapacity of 1 or more, the list stays empty and m_contextSet, which holds
            // m_context, is passed instead.
            var anyCantina = m_cantinaQuery.Query.CalculateEntityCount() > 0;
            m_currentValidPack.Clear();

            if (anyCantina && Singleton<InventorySystem>.Instance.GetStorage(StorageType.Cantina).UsedCapacity < 1)
            {
                m_currentValidPack.Add(m_pack);
                NotifyRefresh(m_currentValidPack, m_emptySet);
            }
            else
            {
                NotifyRefresh(m_currentValidPack, m_contextSet);
            }
        }

        /// <summary>
        /// Unity runs Awake before OnEnable, so m_pack and the context set exist before any
        /// event-driven refresh can use them.
        /// </summary>
        private void Awake()
        {
            var entry = new OverviewNotificationEntry(InfoLevel, m_locPack);
            m_pack = new OverviewNotificationEntryPack(entry, m_context);
            m_contextSet.Add(m_context);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventBus.AddListener<StorageItemChangeData>(StorageEvents.FRIDGE_ITEM_ADDED, OnFridgeItemChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.FRIDGE_ITEM_REMOVED, OnFridgeItemChanged);
            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingBuilt);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
        }


        private void OnDisable()
        {
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.FRIDGE_ITEM_ADDED, OnFridgeItemChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.FRIDGE_ITEM_REMOVED, OnFridgeItemChanged);
            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingBuilt);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
        }

        private void OnFridgeItemChanged(StorageItemChangeData eventData)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// The built building counts only if its entity carries CantinaComponent, so other
        /// construction does not trigger a refresh.
        /// </summary>
        private void OnBuildingBuilt(BuildingController buildingController)
        {
            if (ECS.Has<CantinaComponent>(buildingController.Entity))
            {
                HackyDelayRefresh();
            }
        }

        private void OnBuildingRemoved(EntityConfig buildingConfig)
        {
            // Removal is checked on the building's config rather than on an entity.
            if (buildingConfig.HasComponentData<CantinaComponent>())
            {
                HackyDelayRefresh();
            }
        }

        /// <summary>
        /// Refreshes after two awaited Task.Yield calls instead of inside the event, and only if
        /// the component is still enabled by then.
        /// </summary>
        private async void HackyDelayRefresh()
        {
            await Task.Yield();
            await Task.Yield();
            if (enabled)
            {
                RefreshInfo();
            }
        }

        static EntityQueryWrapper m_cantinaQuery = new(
            () => ECS.GetEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<CantinaComponent>()
                }
            }));
    }
}
