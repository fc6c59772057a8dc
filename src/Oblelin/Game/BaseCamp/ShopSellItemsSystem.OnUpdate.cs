/*
 * Rebuilds the purchase list each update by clearing the buffer on the system entity. It then
 * walks every visitor with a wish list, wealth and home, and sells to those whose home yields a
 * shopping aura, writing into that buffer. The shop storage is a managed interface, so the query
 * runs without Burst on the main thread.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    partial class ShopSellItemsSystem
    {
        /// <summary>
        /// Each visitor whose home offers a shopping activity buys from the shop inventory; the
        /// day's purchases replace the previous day's.
        /// </summary>
        protected override void OnUpdate()
        {
            var purchaseList = EntityManager.GetBuffer<PurchaseResult>(m_systemEntity);
            purchaseList.Clear();
            IStorage shopInventory = InventorySystem.Instance.GetStorage(StorageType.ShopInventory);

            // WealthComponent and LivingComponent are required, so visitors lacking either are
            // skipped entirely.
            Entities
                .WithAll<VisitorTagComponent>()
                .WithoutBurst()
                .ForEach((Entity visitor, in DynamicBuffer<VisitorWishListElementData> wishList, in WealthComponent wealthComponent, in LivingComponent livingComponent) =>
                {
                    // A visitor whose home yields no shopping aura buys nothing this update.
                    if (TryGetShoppingActivity(livingComponent.LivingAt, out Entity aura))
                    {
                        SellItems(visitor, aura, shopInventory, in wishList, wealthComponent.Value, purchaseList);
                    }
                }).Run();
        }
    }
}
