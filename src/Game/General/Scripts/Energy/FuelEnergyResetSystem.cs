/*
 * At the start of a new day, sets the output of every fuel-powered producer to zero and announces
 * the change for that producer's zone. RequireSingletonForUpdate lets OnUpdate run only while a
 * NextDayComponent singleton exists.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Energy;
using Oblelin.Game.Phase;
using Unity.Entities;

namespace Game.General.Scripts.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    [UpdateAfter(typeof(ZoneEnergyBankStorageSystem))]
    [DisableAutoCreation]
    public class FuelEnergyResetSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            
            RequireSingletonForUpdate<NextDayComponent>();
        }

        protected override void OnUpdate()
        {
            Entities
                .WithStructuralChanges()
                .WithAll<FuelEnergyComponent>()
                .ForEach((Entity entity, ref EnergyProducerComponent energyProducerComponent, in ZoneComponent zoneComponent) =>
                {
                    // Fuel output does not carry into the new day.
                    energyProducerComponent.Value = 0;
                    // Dispatches once per producer, so a zone with three fuel producers receives
                    // three events.
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zoneComponent.Zone);
                })
                .Run();
        }
    }
}
