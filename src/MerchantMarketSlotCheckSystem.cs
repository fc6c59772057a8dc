/*
 * Removes the slot-request tag from instantiated merchants that still have no marketplace slot,
 * and sends a slot-update notification for each one. It runs after MerchantAssignSystem, so
 * merchants given a slot in that pass are skipped here and keep their tag.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor;
using Unity.Entities;
using Unity.Jobs;

[UpdateAfter(typeof(MerchantAssignSystem))]
public class MerchantMarketSlotCheckSystem : SystemBase
{
    private EntityQuery m_merchantInstanceQuery;

    protected override void OnCreate()
    {
        base.OnCreate();
        m_merchantInstanceQuery = GetEntityQuery(new EntityQueryDesc
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<MerchantTagComponent>(),
                ComponentType.ReadOnly<UnityInstanceComponent>(),
                ComponentType.ReadOnly<MerchantNeedSlotTagComponent>()
            }
        });

        // The update is skipped entirely while no merchant with all three components exists.
        RequireForUpdate(m_merchantInstanceQuery);
    }

    protected override void OnUpdate()
    {
        // Structural changes are allowed because removing a component changes the entity's
        // archetype mid-loop; the loop runs on the main thread without Burst because EventBus is
        // managed code.
        Entities.WithStructuralChanges().
            WithAll<MerchantTagComponent, UnityInstanceComponent, MerchantNeedSlotTagComponent>().
            WithNone<HasMarketPlaceSlotComponent>().
            ForEach((Entity merchant) => {
            RemoveTag(merchant);
        }).WithoutBurst().Run();
    }

    private void RemoveTag(Entity merchant)
    {
        EntityManager.RemoveComponent<MerchantNeedSlotTagComponent>(merchant);
        // One notification is sent per merchant whose tag was removed.
        EventBus.Dispatch(MerchantEvents.UPDATE_MERCHANT_MARKET_SLOT_NOTIFICATION);
    }
}
