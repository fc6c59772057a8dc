/*
 * Gives each energy consumer that lacks an EnergySupplyRateComponent one, added with default
 * values during the update.
 */
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Energy
{
    [UpdateInGroup(typeof(EnergySystemGroup))]
    public class EnergyConsumerSystem : MainThreadSystemBase
    {
        private void ResetEnergyConsumptionComponent(Entity entity)
        {
            // After this add, the entity no longer passes WithNone, so it is added only once; if
            // the component is later removed, it is added again on the next update.
            EntityManager.AddComponent<EnergySupplyRateComponent>(entity);
        }

        protected override void OnUpdate()
        {
            Entities
                .WithAll<EnergyConsumerComponent>()
                .WithNone<EnergySupplyRateComponent>()
                .ForEach((Entity entity) =>
                {
                    ResetEnergyConsumptionComponent(entity);
                })
                .WithStructuralChanges()
                .Run();
        }
    }
}
