/*
 * Works out how much stored bank energy each zone must draw to cover its shortfall, and deducts
 * that draw once per new day. OnEnergyChanged handles energy-changed events from any source. It
 * sets StorageUsed to the gap between consumption and production, capped by StoredAmount. OnUpdate
 * runs only while a NextDayComponent exists. It subtracts StorageUsed, clears it, then dispatches
 * an event so usage is recomputed from the reduced store. The listener is added in OnCreate and
 * removed in OnDestroy.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Energy;
using Oblelin.Game.Phase;
using Unity.Entities;
using Unity.Mathematics;

namespace Game.General.Scripts.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    [UpdateAfter(typeof(ZoneEnergyBankStorageSystem))]
    public class ZoneEnergyBankUsageSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Supplies the zone entity and the zone's produced and consumed totals.
        /// </summary>
        private EnergySystemGroup m_energySystemGroup;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            
            RequireSingletonForUpdate<NextDayComponent>();

            m_energySystemGroup = World.GetExistingSystem<EnergySystemGroup>();
            
            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
        }

        private void OnEnergyChanged(ConfigId zone)
        {
            var zoneEntity = m_energySystemGroup.GetZoneEntity(zone);
            
            var bankComponent = EntityManager.GetComponentData<ZoneEnergyBankComponent>(zoneEntity);
            // Stays zero when production meets consumption, so the usage becomes zero.
            var requiredAmount = 0;
            
            var totalRequiredAmount = m_energySystemGroup.GetTotalConsumedEnergy(zone);
            var totalAmount = m_energySystemGroup.GetTotalProducedEnergy(zone);
            
            // With no consumption nothing is drawn, so StorageUsed is cleared.
            if (totalRequiredAmount <= 0)
            {
                bankComponent.StorageUsed = 0;
                EntityManager.SetComponentData(zoneEntity, bankComponent);
                return;
            }
            
            if (totalAmount < totalRequiredAmount)
            {
                requiredAmount = totalRequiredAmount - totalAmount;
            }
            
            // Example: consumed 10 and produced 4 give a required 6. With 3 stored, the usage is
            // min(6, 3) = 3.
            var usageAmount = math.min(requiredAmount, bankComponent.StoredAmount);

            bankComponent.StorageUsed = usageAmount;

            EntityManager.SetComponentData(zoneEntity, bankComponent);
        }

        protected override void OnUpdate()
        {
            Entities
                .WithStructuralChanges()
                .WithAll<ZoneEntityComponent>()
                .ForEach((Entity entity, ref ZoneEnergyBankComponent bankComponent, in ZoneComponent zoneComponent) =>
                {
                    // Continuing the example, a store of 3 with a usage of 3 drops to 0.
                    bankComponent.StoredAmount -= bankComponent.StorageUsed;
                    bankComponent.StorageUsed = 0;
                    // Written before the dispatch so that the handler, which reads the component
                    // through EntityManager, sees the deducted store and cleared usage.
                    EntityManager.SetComponentData(entity, bankComponent);
                    
                    var zone = zoneComponent.Zone;
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zone);
                    // Re-reads after the event so the value written back at the end of the lambda
                    // is the handler's new StorageUsed, not the stale local copy.
                    bankComponent = EntityManager.GetComponentData<ZoneEnergyBankComponent>(entity);
                })
                .Run();
        }
    }
}
