/*
 * Releases merchants from slot entities that still record a merchant but have lost their
 * market-slot tag. Both links are removed and the merchant gets the need-slot tag, so it again
 * lacks the slot component that the assign system looks for.
 */
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;

public partial class MerchantCleanUpSystem : MainThreadSystemBase
{
    protected override void OnUpdate()
    {
        var ecb = new EntityCommandBuffer(ECSConfig.Default.Allocator);
        //merchant:may switch to other slot,need remove HasMarketPlaceSlotComponent and add MerchantNeedSlotTagComponent
        Entities
            .WithAll<HasMerchantComponent>()
            .WithNone<MarketPlaceSlotTagComponent>()
            .ForEach((Entity entity, ref HasMerchantComponent merchant) =>
            {
                ecb.RemoveComponent<HasMarketPlaceSlotComponent>(merchant.Merchant);
                ecb.RemoveComponent<HasMerchantComponent>(entity);
                ecb.AddComponent<MerchantNeedSlotTagComponent>(merchant.Merchant);

            }).Run();

        ecb.Playback(EntityManager);
        ecb.Dispose();
    }
}
