using Oblelin.Game.Visitor;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    public partial class ShopFinalizePurchaseSystem
    {
        /// <summary>
        /// Turns the day's sales into the end-of-day result, one row per sale at the shop building
        /// that owns the aura, charges each visitor, and pays the total income to the player.
        /// </summary>
        protected override void OnUpdate()
        {
            var results = EntityManager.GetBuffer<EndOfDayPurchaseResult>(m_resultEntity);
            results.Clear();

            using (var purchases = EntityManager.GetBuffer<PurchaseResult>(GetSingletonEntity<PurchaseResult>()).ToNativeArray(Allocator.Temp))
            {
                ulong income = 0;
                for (int i = 0; i < purchases.Length; i++)
                {
                    var purchase = purchases[i];
                    results.Add(new EndOfDayPurchaseResult
                    {
                        Building = EntityManager.GetComponentData<Parent>(purchase.Aura).Value,
                        Visitor = purchase.Visitor,
                        Item = purchase.Item,
                        SellingPrice = purchase.SellingPrice
                    });
                    EntityManager.GetBuffer<SpentMoneyChangeData>(purchase.Visitor).Add(new SpentMoneyChangeData { Value = purchase.SellingPrice });
                    income += (ulong)purchase.SellingPrice;
                }

                if (income > 0)
                {
                    MoneyHelper.TryAddMoney(income);
                }
                DispatchMasteryPoints((int)income);
            }
        }
    }
}
