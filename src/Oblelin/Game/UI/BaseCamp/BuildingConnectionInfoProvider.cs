/*
 * Reports a notification for each kind of building that needs a connection to the HQ but is
 * currently disconnected. RefreshInfo queries ECS for buildings with both BuildingComponent and
 * RequireConnectionToHQComponent, keeps those that also carry DisconnectedBuildingComponent and a
 * BuildingConfig, and makes one pack per distinct config. It builds the name text from a
 * serialized localization template. Contexts found by the previous refresh but not this one are
 * passed to NotifyRefresh for removal. Building placement, removal, deconstruction and foundation
 * changes each trigger a deferred refresh while the component is enabled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Deconstruction;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using Oblelin.Game.Localization;
using I2.Loc;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class BuildingConnectionInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField] private LocalizationStringParmPack m_locPack;

        /// <summary>
        /// Static and lazily built from the factory, so every provider instance shares one query.
        /// </summary>
        private static EntityQueryWrapper m_buildingQuery = new(() =>
        {
            var queryDesc = new EntityQueryDesc()
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<BuildingComponent>(),
                    ComponentType.ReadOnly<RequireConnectionToHQComponent>()
                }
            };

            return ECS.GetEntityQuery(queryDesc);
        });

        public override void RefreshInfo()
        {
            m_currentValidPack.Clear();
            // Keeps the previous call's context set; after the loop it holds only the contexts
            // that were not seen again, which are the ones to remove.
            var lastCallContext = m_contextSet;
            m_contextSet = new HashSet<object>();

            // TempJob allocation, released by the Dispose call after the loop.
            var building = m_buildingQuery.Query.ToEntityArray(Allocator.TempJob);

            int buildingCount = building.Length;
            m_currentValidPack = new List<OverviewNotificationEntryPack>();

            Entity target = default;
            for (int i = 0; i < buildingCount; i++)
            {
                target = building[i];

                // Buildings that are connected or have no BuildingConfig produce no notification.
                if (!target.Has<DisconnectedBuildingComponent>() || !target.HasConfig<BuildingConfig>())
                {
                    continue;
                }

                BuildingConfig buildingConfig = target.GetConfig<BuildingConfig>();

                // Returns false when this config was already handled earlier in this same refresh,
                // so several disconnected buildings of one type give a single entry.
                if (!TryCreateEntryIfNotExist(buildingConfig, out var validPack))
                {
                    continue;
                }
                
                m_currentValidPack.Add(validPack);
                m_contextSet.Add(validPack.Context);
                
                // Takes the context out of the stale set because it is still valid. For example,
                // if the last call saw configs A and B and this one sees B and C, the set ends as
                // {A}.
                if (lastCallContext.Contains(validPack.Context))
                {
                    lastCallContext.Remove(validPack.Context);
                }
            }

            building.Dispose();
            NotifyRefresh(m_currentValidPack, lastCallContext);
        }

        /// <summary>
        /// Checks against m_contextSet, which RefreshInfo has already replaced with this call's
        /// set, so duplicates are detected within one refresh only.
        /// </summary>
        private bool TryCreateEntryIfNotExist(BuildingConfig buildingConfig, out OverviewNotificationEntryPack pack)
        {
            // The context pairs the config with this provider, so the same config reported by
            // another provider stays a separate entry.
            var context = new ContextPack(buildingConfig, this);
            if (m_contextSet.Contains(context))
            {
                pack = default;
                return false;
            }

            var locPack = m_locPack;
            // Needs the serialized template to have at least one parameter; the first one is used
            // as the building-name slot.
            var nameParam = m_locPack.ParamsArray[0];
            nameParam.Value = buildingConfig.GeneralInfo.Name; // building name
            // The resulting text always carries exactly one parameter, whatever else the template
            // defines.
            locPack.ParamsArray = new LocalizationParamsManager.ParamValue[]
            {
                nameParam
            };

            var entry = new OverviewNotificationEntry(InfoLevel, locPack);
            pack = new OverviewNotificationEntryPack(entry, context);
            return true;
        }

        /// <summary>
        /// Subscriptions are made on every enable and undone in OnDisable, so events are received
        /// only while the component is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            
            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
            EventBus.AddListener(DeconstructionEvents.DECONSTRUCTION_DONE, OnDeconstruction);
            EventBus.AddListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationModified);
        }
        
        private void OnDisable()
        {
            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
            EventBus.RemoveListener(DeconstructionEvents.DECONSTRUCTION_DONE, OnDeconstruction);
            EventBus.RemoveListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationModified);
        }

        private void OnBuildingInstantiated(BuildingController buildingController)
        {
            HackyDelayRefresh();
        }

        private void OnBuildingRemoved(EntityConfig buildingConfig)
        {
            HackyDelayRefresh();
        }

        private void OnDeconstruction()
        {
            HackyDelayRefresh();
        }

        private void OnFoundationModified(Rect rect)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// Two Task.Yield calls push the refresh past the current continuation point, so the query
        /// runs after the code that raised the event has carried on. The enabled check skips the
        /// refresh if the component was disabled in the meantime.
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
