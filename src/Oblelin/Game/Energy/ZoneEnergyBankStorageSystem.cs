/*
 * On an update that runs while a next-day singleton exists, adds each zone's energy surplus for
 * the day to that zone's bank, capped at the bank's storage size. Produced and consumed totals for
 * each zone are read from the energy system group that this system is updated in. A deficit or an
 * exact balance leaves the bank untouched and raises no event.
 */
#nullable enable

using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;

namespace Oblelin.Game.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    public class ZoneEnergyBankStorageSystem : Oblelin.Engine.GeneralECS.Common.MainThreadSystemBase
    {

        private EnergySystemGroup m_energySystemGroup;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // Without a NextDayComponent singleton the system skips its update entirely.
            RequireSingletonForUpdate<Oblelin.Game.Phase.NextDayComponent>();
            m_energySystemGroup = World.GetExistingSystem<EnergySystemGroup>();
        }

        /// <summary>
        /// On the next day's update, each zone's bank takes what it stores of the day's surplus.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithAll<ZoneEntityComponent>()
                .ForEach((Entity entity, ref ZoneEnergyBankComponent bankComponent, in ZoneComponent zoneComponent) =>
                {
                    OnUpdate(entity, ref bankComponent, in zoneComponent);
                })
                .WithoutBurst()
                .Run();
        }

        private void OnUpdate(
            Entity entity,
            ref ZoneEnergyBankComponent bankComponent,
            in ZoneComponent zoneComponent)
        {

            ConfigId zone = zoneComponent.Zone;
            
            int capacity = bankComponent.StorageSize;
            int consumed = m_energySystemGroup.GetTotalConsumedEnergy(zone);
            int produced = m_energySystemGroup.GetTotalProducedEnergy(zone);

            // Example: stored 30, produced 50, consumed 20 and capacity 40 give 60, which is
            // clamped to 40.
            if (produced > consumed)
            {
                int storedAmount = bankComponent.StoredAmount + (produced - consumed);
                bankComponent.StoredAmount = math.min(storedAmount, capacity);
                // Listeners get the zone id whenever the bank was updated, even if the clamp left
                // the amount unchanged.
                EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zone);
            }
        }
    }
}
