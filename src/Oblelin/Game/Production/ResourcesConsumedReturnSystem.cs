/*
 * Refunds the resources already consumed by productions on entities that lack
 * ProductionAddonComponent, then strips the production state. Each update handles the single
 * active production and every queued one, putting the resources back into each production's input
 * storage through CreateProductionHelper. Component removals go through the end-simulation command
 * buffer, so they take effect after these loops finish rather than during iteration.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Storage;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public class ResourcesConsumedReturnSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            // WithoutBurst and Run keep this on the main thread, which the body needs because it
            // calls EntityManager and the managed inventory.
            Entities
                .WithoutBurst()
                .WithNone<ProductionAddonComponent>()
                .ForEach((Entity entity, in ActiveProductionComponent activeProductionComponent) =>
                {
                    var production = activeProductionComponent.Value;
                    ReturnConsumedResources(production);
                    ecb.RemoveComponent<ActiveProductionComponent>(entity);
                })
                .Run();

            Entities
                .WithoutBurst()
                .WithNone<ProductionAddonComponent>()
                .ForEach((Entity entity, ref DynamicBuffer<QueuedProduction> queuedProduction) =>
                {
                    for (var i = 0; i < queuedProduction.Length; i++)
                    {
                        var production = queuedProduction[i].Value;
                        ReturnConsumedResources(production);
                    }

                    // Drops the whole queue buffer after refunding every entry.
                    ecb.RemoveComponent<QueuedProduction>(entity);
                })
                .Run();
        }

        private void ReturnConsumedResources(Entity production)
        {
            // Productions that never consumed anything have nothing to return.
            if (!EntityManager.HasComponent<ResourcesConsumedComponent>(production))
                return;

            var inputStorageComponent = EntityManager.GetComponentData<InputStorageComponent>(production);
            var storage = InventorySystem.Instance.GetStorage(inputStorageComponent.Value);
            var resourceInputs = EntityManager.GetBuffer<ResourceInput>(production);
            var counter = EntityManager.GetComponentData<ProductionCountComponent>(production).Counter;
            CreateProductionHelper.ReturnConsumedResources(ref resourceInputs, storage, counter);
        }
    }
}
