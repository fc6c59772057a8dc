/*
 * Applies queued storage-capacity changes to each zone's energy bank and announces the result. For
 * zone entities whose ChangeEnergyStorageData buffer changed, the buffered Storage deltas are
 * summed into StorageSize and the buffer is emptied. If the stored amount now exceeds capacity it
 * is pulled down, and ON_ENERGY_CHANGED is dispatched with the zone.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Burst;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Profiling;
using UnityEngine;

namespace Oblelin.Game.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    public class ChangeEnergyStorageSystem : MainThreadSystemBase
    {
        private EnergySystemGroup m_energySystemGroup;

        protected override void OnCreate()
        {
            base.OnCreate();

            // Kept so the lambda can ask the group for the zone's produced and consumed totals.
            m_energySystemGroup = World.GetExistingSystem<EnergySystemGroup>();
        }

        protected override void OnUpdate()
        {
            // Change filtering is per chunk, so this runs for zone entities in chunks whose buffer
            // was written. It uses Run without Burst because it calls the managed system group and
            // EventBus.
            Entities
                .WithName("OnUpdate_LambdaJob0")
                .WithAll<ZoneEntityComponent>()
                .WithChangeFilter<ChangeEnergyStorageData>()
                .WithoutBurst()
                .WithStructuralChanges()
                .ForEach((Entity entity, ref DynamicBuffer<ChangeEnergyStorageData> changeEnergyBuffer, ref ZoneEnergyBankComponent bankComponent, in ZoneComponent zoneComponent) =>
            {
                for (int i = 0; i < changeEnergyBuffer.Length; i++)
                {
                    bankComponent.StorageSize += changeEnergyBuffer[i].Storage;
                }
                
                // Clearing consumes the deltas so the next run does not apply them again.
                changeEnergyBuffer.Clear();

                var zone = zoneComponent.Zone; 
                var newStorageAmount = bankComponent.StorageSize;
                // A capacity that still covers the stored amount leaves StoredAmount untouched.
                if (bankComponent.StoredAmount > newStorageAmount)
                {
                    var totalConsumed = m_energySystemGroup.GetTotalConsumedEnergy(zone);
                    var totalProduced = m_energySystemGroup.GetTotalProducedEnergy(zone);
                    
                    // Example: capacity 100 shrinks by 30 to 70 while 90 is stored; with 5
                    // produced and 10 consumed, min(90+5-10, 70) gives 70.
                    bankComponent.StoredAmount = math.min(bankComponent.StoredAmount + totalProduced - totalConsumed, newStorageAmount);
                }
                
                EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zone);

            }).Run();
        }
    }
}
