/*
 * Turns building changes into per-zone energy events. When a building is about to be removed, the
 * event bus calls OnBuildingRemoved, which strips its consumer or producer component and sends
 * ON_ENERGY_CHANGED for its zone. On each update, change-filtered queries send ON_ENERGY_CHANGED
 * for producers and consumers whose connected or disconnected marker changed. They also send
 * ON_ENERGY_BANK_CHANGED for banks whose bank data changed, whichever connection state they are
 * in. Listeners are added in OnCreate and removed in OnDestroy.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;

namespace Oblelin.Game.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    public class EnergyBuildingSystem : MainThreadSystemBase
    {
        private EnergySystemGroup m_energySystemGroup;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_energySystemGroup = World.GetExistingSystem<EnergySystemGroup>();

            // Removals arrive through the bus rather than a query, so they are handled whether or
            // not this frame's queries match any entity.
            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, DebugOnEnergyChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the same two handlers added in OnCreate, so the bus keeps no delegates
            // pointing at this destroyed system.
            EventBus.RemoveListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, DebugOnEnergyChanged);
        }

        private void OnBuildingRemoved(Entity entity)
        {
            // The consumer component is checked first; the producer component is removed only when
            // no consumer component exists, and an entity with neither sends no event.
            bool didHaveEnergyComponents = false;
            if (EntityManager.HasComponent<EnergyConsumerComponent>(entity))
            {
                EntityManager.RemoveComponent<EnergyConsumerComponent>(entity);
                didHaveEnergyComponents = true;
            }
            else if (EntityManager.HasComponent<EnergyProducerComponent>(entity))
            {
                EntityManager.RemoveComponent<EnergyProducerComponent>(entity);
                didHaveEnergyComponents = true;
            }

            if (didHaveEnergyComponents)
            {
                // The zone is read after the energy component is removed, while the entity itself
                // still exists, so handlers of this event no longer find that component on it.
                var zone = EntityManager.GetSharedComponentData<ZoneComponent>(entity);
                EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zone.Zone);
            }
        }

        private void DebugOnEnergyChanged(ConfigId zone)
        {
        }

        protected override void OnUpdate()
        {
            // Change filters work per chunk, so every matching entity in a chunk whose marker
            // changed since this system last ran sends an event, and one zone can get several
            // dispatches in a frame.
            Entities
                .WithAll<ConnectedBuildingComponent>()
                .WithAny<EnergyProducerComponent, EnergyConsumerComponent>()
                .WithChangeFilter<ConnectedBuildingComponent>()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    // WithStructuralChanges below runs this lambda on the main thread, where the
                    // managed bus call can run and entity changes are allowed.
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zoneComponent.Zone);
                })
                .WithStructuralChanges()
                .Run();

            Entities
                .WithAll<DisconnectedBuildingComponent>()
                .WithAny<EnergyProducerComponent, EnergyConsumerComponent>()
                .WithChangeFilter<DisconnectedBuildingComponent>()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zoneComponent.Zone);
                })
                .WithStructuralChanges()
                .Run();

            // This query and the next one together cover every bank, connected or disconnected,
            // whose bank data changed.
            Entities
                .WithAll<ConnectedBuildingComponent, EnergyBankComponent>()
                .WithChangeFilter<EnergyBankComponent>()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_BANK_CHANGED, zoneComponent.Zone);
                })
                .WithStructuralChanges()
                .Run();

            Entities
                .WithAll<DisconnectedBuildingComponent, EnergyBankComponent>()
                .WithChangeFilter<EnergyBankComponent>()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_BANK_CHANGED, zoneComponent.Zone);
                })
                .WithStructuralChanges()
                .Run();
        }
    }
}
