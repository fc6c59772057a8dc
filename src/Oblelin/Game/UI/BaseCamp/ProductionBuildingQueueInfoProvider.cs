/*
 * Builds base-camp overview notifications for idle production buildings and research labs.
 * RefreshInfo queries both kinds of building through ECS and checks each one. It collects at most
 * one entry per building config into m_currentValidPack and uses m_contextSet to skip duplicates.
 * Contexts that were present before but are not found again are handed to NotifyRefresh for
 * removal. Production, research and building add/remove events all trigger the same refresh after
 * a few yields, and the listeners are attached only while the component is enabled.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using Oblelin.Game.Localization;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using Oblelin.Game.UI.BaseCamp;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class ProductionBuildingQueueInfoProvider : BaseOverviewInfoProvider
    {
        /// <summary>
        /// Matches entities that have both BuildingComponent and ProductionBuildingComponent; the
        /// field is static, so all instances share one wrapper.
        /// </summary>
        private static EntityQueryWrapper m_productionBuildingQuery = new(() =>
        {
            EntityQueryDesc queryDesc = new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<BuildingComponent>(),
                    ComponentType.ReadOnly<ProductionBuildingComponent>()
                }
            };

            return ECS.GetEntityQuery(queryDesc);
        });

        /// <summary>
        /// Same pattern for research: building entities that also carry a ScienceLabComponent.
        /// </summary>
        private static EntityQueryWrapper m_researchBuildingQuery = new(() =>
        {
            EntityQueryDesc queryDesc = new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<BuildingComponent>(),
                    ComponentType.ReadOnly<ScienceLabComponent>()
                }
            };

            return ECS.GetEntityQuery(queryDesc);
        });

        /// <summary>
        /// Templates used by the checks below: craft for idle production or stopped crop slots,
        /// recycler for idle recycler slots, farm for stopped farming slots, research for an empty
        /// research queue.
        /// </summary>
        [SerializeField] private LocalizationStringParmPack m_craftNotificationLocPack;
        [SerializeField] private LocalizationStringParmPack m_recyclerNotificationLocPack;
        [SerializeField] private LocalizationStringParmPack m_farmNotificationLocPack;
        [SerializeField] private LocalizationStringParmPack m_researchNotificationLocPack;

        /// <summary>
        /// Rebuilds the whole notification set on every call, so it can run at any time without
        /// knowing what changed.
        /// </summary>
        public override void RefreshInfo()
        {
            // The previous context set is kept aside so that the contexts which vanished can be
            // worked out after the new scan.
            var oldContextSet = m_contextSet;
            m_contextSet = new HashSet<object>();

            // Packs from the previous call are dropped; only buildings found idle in this scan
            // contribute.
            m_currentValidPack.Clear();

            // Query production buildings
            var productionBuildingEntityArray = m_productionBuildingQuery.Query.ToEntityArray(Unity.Collections.Allocator.TempJob);
            var numBuildings = productionBuildingEntityArray.Length;

            for (int iBuilding = 0; iBuilding < numBuildings; ++iBuilding)
            {
                CheckProductionBuildingEntity(productionBuildingEntityArray[iBuilding]);
            }

            // Each native array is disposed as soon as its loop ends, because TempJob allocations
            // must be released by the caller.
            productionBuildingEntityArray.Dispose();

            // Query research buildings
            var researchBuildingEntityArray = m_researchBuildingQuery.Query.ToEntityArray(Unity.Collections.Allocator.TempJob);
            numBuildings = researchBuildingEntityArray.Length;

            for (int iBuilding = 0; iBuilding < numBuildings; ++iBuilding)
            {
                CheckResearchBuildingEntity(researchBuildingEntityArray[iBuilding]);
            }

            researchBuildingEntityArray.Dispose();

            // Remove old ones
            foreach (var oldContext in m_contextSet)
            {
                // Strips every context that is still valid from the old set, leaving only those
                // that disappeared. Example: old {A, B} and new {B, C} leave {A}, which goes out
                // as the set to remove, while C arrives through the new packs.
                if (oldContextSet.Contains(oldContext))
                {
                    oldContextSet.Remove(oldContext);
                }
            }

            NotifyRefresh(m_currentValidPack, oldContextSet);
        }

        /// <summary>
        /// Adds an entry for the first idle add-on slot found, with the building config as the
        /// context; further idle slots hit the duplicate check.
        /// </summary>
        private void CheckProductionBuildingEntity(Entity buildingEntity)
        {
            if (!ECS.Has<ProductionBuildingComponent>(buildingEntity))
            {
                return;
            }

            var buildingComp = ECS.Get<ProductionBuildingComponent>(buildingEntity);

            // Buildings without an add-on slot buffer have nothing to check and produce no entry.
            if (!ECS.HasDynamicBuffer<BuildingAddOnSlotBufferComponent>(buildingEntity))
            {
                return;
            }

            var buildingConfig = ECS.GetConfig<Building.BuildingConfig>(buildingEntity);
            var slotArray = ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(buildingEntity);
            var numSlots = slotArray.Length;

            // Only the Production and Farming types are handled; any other type produces no entry.
            switch (buildingComp.Type)
            {
                case ProductionBuildingType.Production:
                    for (int iSlot = 0; iSlot < numSlots; iSlot++)
                    {
                        var addon = slotArray[iSlot].AddOnEntity;

                        // An add-on with a production list counts as idle when it has no
                        // ActiveProductionComponent; a running one is skipped.
                        if (ECS.HasObject<ProductionListComponent>(addon))
                        {
                            // Production
                            if (ECS.Has<ActiveProductionComponent>(addon))
                            {
                                continue;
                            }

                            // Uses the recycler message when the add-on has a recycler module and
                            // the craft message otherwise. The first idle slot decides the text:
                            // an idle recycler in slot 0 and an idle crafter in slot 1 give only
                            // the recycler message.
                            LocalizationStringParmPack locPack = ECS.Has<Game.Production.Recycling.RecyclerModuleComponent>(addon) ? m_recyclerNotificationLocPack : m_craftNotificationLocPack;

                            TryAddEntryIfNotExist(buildingConfig, locPack);

                            continue;
                        }

                        // An add-on without a production list counts as idle only when it has both
                        // the auto-start and the stop component.
                        if (ECS.Has<AutoStartProductionComponent>(addon) && ECS.Has<ProductionStopComponent>(addon))
                        {
                            // Crop
                            TryAddEntryIfNotExist(buildingConfig, m_craftNotificationLocPack);
                        }
                    }

                    break;
                case ProductionBuildingType.Farming:
                    for (int iSlot = 0; iSlot < numSlots; iSlot++)
                    {
                        var addon = slotArray[iSlot].AddOnEntity;

                        if (ECS.Has<AutoStartProductionComponent>(addon) && ECS.Has<ProductionStopComponent>(addon))
                        {
                            TryAddEntryIfNotExist(buildingConfig, m_farmNotificationLocPack);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Adds an entry when the lab has a research buffer, the buffer is empty and research is
        /// not all done; a lab without the buffer adds nothing.
        /// </summary>
        private void CheckResearchBuildingEntity(Entity buildingEntity)
        {
            // Research is a unidirectional buffer. When all researches are completed the buffer is empty and no additional notification is required

            if (ECS.HasDynamicBuffer<QueuedResearch>(buildingEntity))
            {
                var queuedResearchBuffer = ECS.EntityManager.GetBuffer<QueuedResearch>(buildingEntity);

                if (queuedResearchBuffer.Length > 0)
                {
                    return;
                }

                // An empty queue after everything has been researched is not treated as idle, so
                // no entry is added.
                if (AllResearchesCompleted())
                {
                    return;
                }

                var buildingConfig = ECS.GetConfig<Building.BuildingConfig>(buildingEntity);
                TryAddEntryIfNotExist(buildingConfig, m_researchNotificationLocPack);
            }
        }

        /// <summary>
        /// Compares the telemetry count of completed researches with the number of researches in
        /// the database's research tree config.
        /// </summary>
        private bool AllResearchesCompleted()
        {
            var craftTelemData = Singleton<TelemetrySystem>.Instance.Get<CraftTelemetryData>();
            int numCompletedResearch = craftTelemData.ResearchesCompletedCount;

            var researchTreeConfigList = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<ResearchTreeConfig>();

            // Returns true only when exactly one tree config exists; with zero or several trees it
            // returns false. Example: one tree with 40 researches gives true at 40 completed and
            // false at 39.
            if (researchTreeConfigList.Count == 1 && numCompletedResearch >= researchTreeConfigList[0].GetNumResearches())
            {
                // All done
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when an entry was added and false for a null config or a context already
        /// present in this refresh; callers in this class ignore the return value.
        /// </summary>
        private bool TryAddEntryIfNotExist(BuildingConfig buildingConfig, LocalizationStringParmPack locPack)
        {
            // The context pairs the building config with this provider, so two buildings sharing
            // one config also share one entry.
            var contextPack = new ContextPack(buildingConfig, this);

            if (buildingConfig == null || m_contextSet.Contains(contextPack))
            {
                return false;
            }

            var pack = new OverviewNotificationEntryPack();
            // The pack is a copy, so the serialized one is left as it is: the copy's first
            // parameter becomes the building name, and its array is reduced to that single
            // parameter. The pack must hold at least one parameter.
            var nameParam = locPack.ParamsArray[0];
            nameParam.Value = buildingConfig.GeneralInfo.Name;
            locPack.ParamsArray = new[] { nameParam };

            var entry = new OverviewNotificationEntry(InfoLevel, locPack);
            pack = new OverviewNotificationEntryPack(entry, contextPack);

            // Recording the context here is what makes later idle slots with the same config fall
            // through the check above.
            m_contextSet.Add(contextPack);
            m_currentValidPack.Add(pack);

            return true;
        }

        #region Event handling

        /// <summary>
        /// Each subscription is matched by a removal in OnDisable, so events are handled only while
        /// the component is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            // Production events
            EventBus.AddListener<ProductionEvents.Event>(ProductionEvents.ON_CHANGED, OnProductionChanged);

            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STARTED, OnResearchQueueChanged);
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STOPPED, OnResearchQueueChanged);
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchQueueChanged);

            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<ProductionEvents.Event>(ProductionEvents.ON_CHANGED, OnProductionChanged);

            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STARTED, OnResearchQueueChanged);
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STOPPED, OnResearchQueueChanged);
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchQueueChanged);

            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
        }

        private void OnProductionChanged(ProductionEvents.Event evt)
        {
            OnProductionChanged(evt.Module);
        }

        private void OnProductionChanged(Entity addon)
        {
            HackyDelayRefresh();
        }

        private void OnResearchQueueChanged(ResearchConfig researchConfig)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// Only production buildings and science labs can change this provider's output, so other
        /// buildings are ignored.
        /// </summary>
        private void OnBuildingInstantiated(BuildingController buildingController)
        {
            Entity buildingEntity = buildingController.Entity;

            if (ECS.Has<ProductionBuildingComponent>(buildingEntity) || ECS.Has<ScienceLabComponent>(buildingEntity))
            {
                HackyDelayRefresh();
            }
        }

        /// <summary>
        /// Removal arrives with an EntityConfig rather than a controller, so the component test
        /// runs on the config's data.
        /// </summary>
        private void OnBuildingRemoved(EntityConfig buildingConfig)
        {
            if (buildingConfig.HasComponentData<ProductionBuildingComponent>() || buildingConfig.HasComponentData<ScienceLabComponent>())
            {
                HackyDelayRefresh();
            }
        }

        /// <summary>
        /// Several events in quick succession each start their own delayed refresh; because
        /// RefreshInfo rebuilds from scratch, repeated runs give the same result.
        /// </summary>
        private async void HackyDelayRefresh()
        {
            // Need to wait a few frames, otherwise might miss the ECS changes that were just applied
            // Worst case scenario II: Now the new production isn't going to show up until the next production change (which might not happen at all)
            await Task.Yield();
            await Task.Yield();
            await Task.Yield();
            await Task.Yield();
            await Task.Yield();

            // The component may be disabled while the awaits are pending; in that case the refresh
            // is skipped.
            if (enabled)
            {
                RefreshInfo();
            }
        }

        #endregion
    }
}
