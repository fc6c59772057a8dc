/*
 * Sends an energy-changed event carrying the zone for each fuel-powered producer that is attached
 * to a building and whose producer component was written since the system last ran. Because of
 * DisableAutoCreation, it runs only when added to a world explicitly.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Energy;
using Unity.Entities;

namespace Game.General.Scripts.Energy
{
    [DisableAutoCreation]
    public class FuelEnergyChangeSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithStructuralChanges()
                .WithAll<ConnectedBuildingComponent>()
                .WithAll<EnergyProducerComponent>()
                .WithAll<FuelEnergyComponent>()
                .WithChangeFilter<EnergyProducerComponent>()
                .ForEach((Entity entity, in EnergyProducerComponent energyProducerComponent, in ZoneComponent zoneComponent) =>
                {
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zoneComponent.Zone);
                })
                .Run();
        }
    }
}
