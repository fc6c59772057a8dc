/*
 * Shows one buildable object as an entry in the build list. The entry draws the object's icon and
 * sends state flags to a UI event dispatcher: locked, at its construction limit, or short of
 * resources. Event-bus listeners are added when data is set and removed when it is released. While
 * bound, the entry re-runs Refresh when a matching building is built or removed, when research
 * completes, or when warehouse items change. Refresh works out every flag again from the current
 * data and the warehouse, so the order of events does not matter.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.Research;
using Oblelin.Game.Storage;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class BuildableObjectItemUI
        : ViewUI<IBuildableObjectInfo>,
            IUICustomEventProvider,
            IUIEventProvider
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        [SerializeField]
        private OblelinInteractable m_interactable;

        [SerializeField]
        private Image m_img;

        /// <summary>
        /// Custom event bits, exposed through AdditionalEvents and cast to UIEventMask when
        /// dispatched. Each member is a distinct single bit.
        /// </summary>
        private enum BuildModeElementState
        {
            Locked = 1 << 20,
            MaxAmount = 1 << 21,
            NotEnoughResources = 1 << 22,
            Empty = 1 << 23,
        }

        public Type AdditionalEvents => typeof(BuildModeElementState);

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        protected override void OnDataSet(IBuildableObjectInfo data)
        {
            base.OnDataSet(data);
            // Each subscription here has a matching removal in OnDataRelease. Without it, a
            // released entry would keep refreshing against data it no longer shows.
            EventBus.AddListener<BuildingConstructData>(
                BuildingEvents.ON_CONSTRUCTED,
                OnBuildingConstructed
            );

            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
            EventBus.AddListener<ResearchConfig>(
                ResearchEvents.ON_RESEARCH_RESEARCHED,
                OnResearchResearched
            );
            EventBus.AddListener<StorageItemChangeData>(
                StorageEvents.WAREHOUSE_ITEM_ADDED,
                OnItemChanged
            );
            EventBus.AddListener<StorageItemChangeData>(
                StorageEvents.WAREHOUSE_ITEM_REMOVED,
                OnItemChanged
            );
        }

        protected override void OnDataRelease(IBuildableObjectInfo data)
        {
            base.OnDataRelease(data);
            EventBus.RemoveListener<BuildingConstructData>(
                BuildingEvents.ON_CONSTRUCTED,
                OnBuildingConstructed
            );

            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
            EventBus.RemoveListener<ResearchConfig>(
                ResearchEvents.ON_RESEARCH_RESEARCHED,
                OnResearchResearched
            );
            EventBus.RemoveListener<StorageItemChangeData>(
                StorageEvents.WAREHOUSE_ITEM_ADDED,
                OnItemChanged
            );
            EventBus.RemoveListener<StorageItemChangeData>(
                StorageEvents.WAREHOUSE_ITEM_REMOVED,
                OnItemChanged
            );
        }

        /// <summary>
        /// Rebuilds the icon and all four state flags from Data. It reads global warehouse stock
        /// and counts of placed objects each time.
        /// </summary>
        protected override void Refresh(
            IAnimationProcess process,
            bool instant,
            CancellationToken cancellationToken
        )
        {
            m_img.sprite = Data.GeneralInfo.Icon;

            var hasResource = Singleton<InventorySystem>
                .Instance.GetStorage(StorageType.Warehouse)
                .Has(Data.BuildableObjectInfo.RequiredItems);

            var limit = Data.BuildableObjectInfo.ConstructionLimit;
            // The cap applies only to EntityConfig data with a positive limit. With a limit of 3
            // and 3 placed, the flag is true. A limit of 0 or less never caps.
            var hasReachedMaxAmount =
                Data is EntityConfig config
                && limit > 0
                && BasePlanningUtils.GetBuildableObjectNumByConfig(config) >= limit;

            var isAvailable = Data.UnlockRequirements.AreAllRequirementsMet(Data.Id);

            m_dispatcher.Dispatch((UIEventMask)BuildModeElementState.Locked, !isAvailable);
            m_dispatcher.Dispatch((UIEventMask)BuildModeElementState.MaxAmount, hasReachedMaxAmount);
            m_dispatcher.Dispatch((UIEventMask)BuildModeElementState.NotEnoughResources, !hasResource);
            // This entry always has data here, so Empty is cleared.
            m_dispatcher.Dispatch((UIEventMask)BuildModeElementState.Empty, false);
        }

        /// <summary>
        /// Refreshes only when the constructed building's config is this entry's config. Other
        /// buildings and non-building data are ignored.
        /// </summary>
        private void OnBuildingConstructed(BuildingConstructData buildingConstructData)
        {
            if (
                Data is BuildingConfig config
                && config == buildingConstructData.BuildingConfig)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Same filter as construction: only removal of this entry's own building config triggers a
        /// refresh.
        /// </summary>
        private void OnBuildingRemoved(EntityConfig config)
        {
            if (Data is BuildingConfig buildingConfig && config == buildingConfig)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Any completed research can change unlock state, so every entry refreshes whatever the
        /// config is.
        /// </summary>
        private void OnResearchResearched(ResearchConfig config = null)
        {
            Refresh();
        }

        /// <summary>
        /// Any warehouse addition or removal can change the resource flag, so the item's identity
        /// is not checked.
        /// </summary>
        private void OnItemChanged(StorageItemChangeData eventData)
        {
            Refresh();
        }
    }
}
