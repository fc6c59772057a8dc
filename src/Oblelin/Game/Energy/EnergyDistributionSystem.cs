/*
 * Keeps building energy flags in step with zone energy supply, in two stages. When an
 * ON_ENERGY_CHANGED event names a zone, the handler reads that zone's supply rate from
 * EnergySystemGroup, writes it onto every energy consumer in the zone and adds a
 * QualityCalculateComponent to each. Then, in OnUpdate, each building consumer whose supply rate
 * component was written gets the insufficient-supply flag added or removed. The listener is
 * registered in OnCreate and removed in OnDestroy.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Session;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    public class EnergyDistributionSystem : MainThreadSystemBase
    {
        private EnergySystemGroup m_energySystemGroup;
        private EntityQuery m_energyConsumerQuery;

        /// <summary>
        /// A supply rate of zero (no supply at all) counts as insufficient.
        /// </summary>
        private const float ENERGY_SUPPLY_RATE_THRESHOLD = 0f;

        protected override void OnCreate()
        {
            base.OnCreate();
            // The same handler is removed in OnDestroy, so the bus no longer calls into a
            // destroyed system.
            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, UpdateEnergySupplyRateInBuildings);

            m_energySystemGroup = World.GetExistingSystem<EnergySystemGroup>();
            // ZoneComponent is a shared component, which is what lets the handler narrow this
            // query to one zone with SetSharedComponentFilter.
            m_energyConsumerQuery = EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<EnergyConsumerComponent>(),
                ComponentType.ReadWrite<EnergySupplyRateComponent>(),
                ComponentType.ReadOnly<ZoneComponent>()
            );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, UpdateEnergySupplyRateInBuildings);
        }

        private void UpdateEnergySupplyRateInBuildings(ConfigId zoneId)
        {
            var supplyRate = m_energySystemGroup.GetZoneEnergySupplyRate(zoneId);

            // The filter stays on the query until it is replaced. An event for zone A followed by
            // one for zone B therefore leaves only zone B's consumers matched on the second call.
            m_energyConsumerQuery.SetSharedComponentFilter(
                new ZoneComponent
                {
                    Zone = zoneId
                }
            );

            // Copying the entities into a Temp array first means the AddComponent structural
            // changes inside the loop do not disturb iteration over the query. The array is
            // disposed once the loop ends.
            var consumerEntities = m_energyConsumerQuery.ToEntityArray(Allocator.Temp);
            for (var i = 0; i < consumerEntities.Length; i++)
            {
                // Writing the component bumps its chunk change version, which is what OnUpdate's
                // WithChangeFilter picks up to refresh the insufficient-supply flag.
                EntityManager.SetComponentData(
                    consumerEntities[i],
                    new EnergySupplyRateComponent
                    {
                        Value = supplyRate
                    }
                );

                EntityManager.AddComponent<QualityCalculateComponent>(consumerEntities[i]);
            }

            consumerEntities.Dispose();
        }

        /// <summary>
        /// check if building has enough energy 
        /// </summary>
        protected override void OnUpdate()
        {
            // The change filter works per chunk, so unchanged entities sharing a chunk may be
            // processed again. That is harmless because adding or removing the flag is repeatable.
            // WithStructuralChanges allows the direct EntityManager add and remove calls inside
            // Run.
            Entities
                .WithName("EnergyDistributionSystemChange")
                .WithStructuralChanges()
                .WithEntityQueryOptions(EntityQueryOptions.FilterWriteGroup)
                .WithAll<BuildingComponent, EnergyConsumerComponent>()
                .WithChangeFilter<EnergySupplyRateComponent>()
                .ForEach((
                    Entity entity,
                    in EnergySupplyRateComponent supplyRateComponent
                ) =>
                {
                    // With a rate of 0 the flag is added; with any supply it is removed.
                    if (supplyRateComponent.Value <= ENERGY_SUPPLY_RATE_THRESHOLD)
                    {
                        EntityManager.AddComponent<InsufficientEnergySupplyComponent>(entity);
                    }
                    else
                    {
                        EntityManager.RemoveComponent<InsufficientEnergySupplyComponent>(entity);
                    }
                })
                .Run();
        }
    }
}
