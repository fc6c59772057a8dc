/*
 * Turns each production entity tagged as ready into a running one and broadcasts a start event
 * carrying the owner building and the production entity. The lambda parameters limit matches to
 * ready entities that also have a ResourceInput buffer, an InputStorageComponent and a Parent. The
 * query is kept in a field.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using Unity.Transforms;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public class ProductionStartSystem : MainThreadSystemBase
    {
        private EntityQuery m_readyProductionQuery;

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities
                .WithoutBurst()
                .WithAll<ProductionReadyComponent>()
                .WithStoreEntityQueryInField(ref m_readyProductionQuery)
                .ForEach((Entity entity,
                    ref DynamicBuffer<ResourceInput> resourceInputBuffer,
                    in InputStorageComponent storageComponent,
                    in Parent parent) =>
                {
                    var owner = parent.Value;
                    // Tag swaps go through the command buffer, so they take effect at playback
                    // rather than during this loop.
                    ecb.RemoveComponent<ProductionReadyComponent>(entity);
                    ecb.AddComponent<ProductionRunningComponent>(entity);
                    ProductionEvents.BroadcastProductionEvent(owner, new ProductionEvents.StartEvent(owner, entity));
                }).Run();
        }
    }
}
