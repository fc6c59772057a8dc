/*
 * Shows one fixed notification while LandingPadManager reports at least one empty landing pad.
 * Awake creates the single pack around a private context object and records that context in
 * m_contextSet. Ship landing and leaving events, plus any building built or removed, schedule a
 * deferred refresh. RefreshInfo re-reads the pad count and calls NotifyRefresh with either the
 * pack or an empty list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Localization;
using Oblelin.Game.Storage;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class LandingPadAvailablePadInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        /// <summary>
        /// The second NotifyRefresh argument while a pad is free: an empty set.
        /// </summary>
        private HashSet<object> m_emptySet = new HashSet<object>();
        private OverviewNotificationEntryPack m_pack;
        private readonly object m_context = new object();

        public override void RefreshInfo()
        {
            // For example, an EmptyLandingPadNum of 1 shows the entry, while 0 clears the list and
            // passes m_contextSet, which contains m_context.
            var anyEmptyLandingPad = Singleton<LandingPadManager>.Instance.EmptyLandingPadNum > 0;
            m_currentValidPack.Clear();

            if (anyEmptyLandingPad)
            {
                m_currentValidPack.Add(m_pack);
                NotifyRefresh(m_currentValidPack, m_emptySet);
            }
            else
            {
                NotifyRefresh(m_currentValidPack, m_contextSet);
            }
        }

        private void Awake()
        {
            var entry = new OverviewNotificationEntry(InfoLevel, m_locPack);
            m_pack = new OverviewNotificationEntryPack(entry, m_context);
            m_contextSet.Add(m_context);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EventBus.AddListener<Entity>(ShipEvents.SHIP_LANDED, OnShipChanged);
            EventBus.AddListener<Entity>(LandingPadEvents.ON_SHIP_LEAVE, OnShipChanged);
            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingBuilt);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
        }


        private void OnDisable()
        {
            EventBus.RemoveListener<Entity>(ShipEvents.SHIP_LANDED, OnShipChanged);
            EventBus.RemoveListener<Entity>(LandingPadEvents.ON_SHIP_LEAVE, OnShipChanged);
            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingBuilt);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
        }

        private void OnShipChanged(Entity ship)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// Any building triggers a refresh here, unlike a cantina-only filter; the building itself
        /// is not inspected.
        /// </summary>
        private void OnBuildingBuilt(BuildingController buildingController)
        {
            HackyDelayRefresh();
        }

        private void OnBuildingRemoved(EntityConfig buildingConfig)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// The refresh waits two Task.Yield awaits, then runs only if the component is still
        /// enabled.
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
    }
}
