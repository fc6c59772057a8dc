/*
 * After the production group updates, this finds entities still marked DepositInProgressComponent
 * that no longer carry ProductionDepositComponent. It dispatches MODULE_DEPOSIT_USED for each one
 * and queues removal of the marker.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Production
{
    [UpdateAfter(typeof(ProductionSystemGroup))]
    public class DepositInProgressSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            Entities
                .WithStructuralChanges()
                .WithAll<DepositInProgressComponent>()
                .WithNone<ProductionDepositComponent>()
                .ForEach(
                (Entity entity) =>
                {
                    EventBus.Dispatch(ProductionEvents.MODULE_DEPOSIT_USED, entity);
                    // The removal is only recorded here and takes effect when the end-simulation
                    // system plays back the buffer.
                    ecb.RemoveComponent<DepositInProgressComponent>(entity);
                })
                .Run();
        }
    }
}
