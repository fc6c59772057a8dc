/*
 * Counts down each employee's EmployeeNoNeedCounterComponent by one day whenever a
 * NextDayComponent singleton exists. When the count reaches zero or below, the component's removal
 * is queued on a command buffer rather than done inside the loop.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;

using Unity.Entities;

using UnityEngine;

public partial class EmployeeNoNeedCounterSystem : MainThreadSystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();
        // The system only updates on frames where a NextDayComponent singleton is present, so the
        // countdown advances once per such tick rather than every frame.
        RequireSingletonForUpdate<NextDayComponent>();
    }

    protected override void OnUpdate()
    {
        var ecb = ECS.CreateEntityCommandBuffer();
        Entities
            .WithAll<EmployeeTagComponent>()
            .ForEach((Entity entity, ref EmployeeNoNeedCounterComponent noNeedCounterComponent) =>
            {
                noNeedCounterComponent.RemainingDays--;
                if (noNeedCounterComponent.RemainingDays <= 0)
                {
                    // Structural changes can't be made while iterating with ForEach, so the
                    // removal goes through the command buffer.
                    ecb.RemoveComponent<EmployeeNoNeedCounterComponent>(entity);
                }
            })
            .Run();

    }
}
