/*
 * Handles visitor leave requests sent over the event bus rather than in OnUpdate. Each request
 * carries the visitor and an EntityCommandBuffer. It frees the room the visitor lives in, frees
 * any market booth it holds, and then destroys the visitor. Every change is recorded in the
 * caller's command buffer, so it applies only when that buffer plays back.
 */
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Engine.Events;
using Oblelin.Game.Visitor;
using Oblelin.Engine.GeneralECS.Common;

public class VisitorLeaveRequestSystem : SystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();

        // The tuple type here must match the one in RemoveListener and in the dispatch, or the
        // listener will not be matched.
        EventBus.AddListener<(Entity, EntityCommandBuffer)>(VisitorEvents.LEAVE, OnVisitorLeaveRequest);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventBus.RemoveListener<(Entity, EntityCommandBuffer)>(VisitorEvents.LEAVE, OnVisitorLeaveRequest);
    }

    private void OnVisitorLeaveRequest((Entity, EntityCommandBuffer) args)
    {
        var (visitor, commandBuffer) = args;

        // Reads go through EntityManager immediately, while the removals are only queued; the
        // visitor is therefore still intact while its room and booth are looked up.
        if (EntityManager.HasComponent<LivingComponent>(visitor))
        {
            var room = EntityManager.GetComponentData<LivingComponent>(visitor).LivingAtRoom;
            commandBuffer.RemoveComponent<TenantComponent>(room);
        }

        if (EntityManager.HasComponent<HasMarketPlaceSlotComponent>(visitor))
        {
            var booth = EntityManager.GetComponentData<HasMarketPlaceSlotComponent>(visitor).MarketPlaceSlot;
            commandBuffer.RemoveComponent<HasMerchantComponent>(booth);
        }

        // Destruction is queued after the cleanup, so it plays back after them.
        commandBuffer.DestroyEntity(visitor);
    }

    protected override void OnUpdate()
    {
    }
}
