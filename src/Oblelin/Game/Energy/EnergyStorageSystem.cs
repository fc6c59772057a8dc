/*
 * Keeps each zone's energy storage capacity in step with its buildings by appending signed
 * capacity deltas to a ChangeEnergyStorageData buffer on the zone entity. An
 * EnergyStorageAppliedComponent marker records that a building's capacity has been added.
 * Connecting adds the capacity only when the marker is missing. Disconnecting or removal subtracts
 * it only when the marker is present, so each building contributes at most once.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Session;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Game.General.Scripts.Energy;
using Unity.Entities;

namespace Oblelin.Game.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    public class EnergyStorageSystem : MainThreadSystemBase
    {
        private EnergySystemGroup m_energySystemGroup;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_energySystemGroup = World.GetExistingSystem<EnergySystemGroup>();

            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
        }

        /// <summary>
        /// Handled before removal so the zone and storage value can still be read from the entity;
        /// only a capacity that was applied (the marker) is taken back.
        /// </summary>
        private void OnBuildingRemoved(Entity entity)
        {
            if (!EntityManager.HasComponent<EnergyStorageAppliedComponent>(entity))
            {
                return;
            }

            var zoneComponent = EntityManager.GetSharedComponentData<ZoneComponent>(entity);
            var storageComponent = EntityManager.GetComponentData<EnergyStorageComponent>(entity);
            // A storage value of 50 becomes a delta of -50, which cancels the +50 added when the
            // building connected.
            ChangeStorageSize(zoneComponent.Zone, -storageComponent.Value);
        }

        /// <summary>
        /// The buffer is looked up on every call rather than cached, because structural changes
        /// inside the ForEach loops invalidate earlier buffer handles. Several changes within one
        /// frame become separate entries.
        /// </summary>
        private void ChangeStorageSize(ConfigId zone, int value)
        {
            var buffer = EntityManager.GetBuffer<ChangeEnergyStorageData>(m_energySystemGroup.GetZoneEntity(zone));
            buffer.Add(
                new ChangeEnergyStorageData()
                {
                    Storage = value
                }
            );
        }

        protected override void OnUpdate()
        {
            // Marker changes are recorded here and played back at the end of the simulation group,
            // not applied while these loops run.
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            // Only entities with both EnergyStorageComponent and ZoneComponent match, because the
            // lambda reads them. WithNone on the marker stops a second +capacity when the chunk is
            // reported changed again.
            Entities
                .WithName("EnergyStorageConnect")
                .WithStructuralChanges()
                .WithAll<ConnectedBuildingComponent>()
                .WithNone<EnergyStorageAppliedComponent>()
                .WithChangeFilter<ConnectedBuildingComponent>()
                .ForEach((
                    Entity entity,
                    in EnergyStorageComponent storageComponent,
                    in ZoneComponent zoneComponent
                ) =>
                {
                    ChangeStorageSize(zoneComponent.Zone, storageComponent.Value);

                    ecb.AddComponent<EnergyStorageAppliedComponent>(entity);
                })
                .Run();

            // Subtracts the capacity only of a building whose capacity was applied (the marker).
            Entities
                .WithName("EnergyStorageDisconnect")
                .WithStructuralChanges()
                .WithAll<DisconnectedBuildingComponent, EnergyStorageAppliedComponent>()
                .WithChangeFilter<DisconnectedBuildingComponent>()
                .ForEach((
                    Entity entity,
                    in EnergyStorageComponent storageComponent,
                    in ZoneComponent zoneComponent
                ) =>
                {
                    // For example, a building with storage 50 connects and adds +50, then
                    // disconnects and adds -50, leaving the zone's net change at 0.
                    ChangeStorageSize(zoneComponent.Zone, -storageComponent.Value);

                    ecb.RemoveComponent<EnergyStorageAppliedComponent>(entity);
                })
                .Run();
        }
    }
}
