/*
 * Builds one income report line for a given source type by reading a buffer of element type T from
 * each income entity and summing what its entries are worth. The sum goes into the returned source
 * and is also added to the caller's running total through the ref parameter. Calling this once per
 * source type therefore leaves the total as the sum of all of them. GetAmount picks the price
 * field by the entry's run-time type.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.Visitor;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.TurnReport
{
    public partial class IncomeReportSystem
    {
        /// <summary>
        /// Sums the day's entries of the T buffers found on the income entities into one source,
        /// and adds that amount to the running total.
        /// </summary>
        private IncomeSource GetIncomeSource<T>(IncomeSourceType type, in NativeArray<Entity> incomeEntities, ref int income) where T : struct, IBufferElementData
        {
            var entityManager = ECS.EntityManager;
            int amount = 0;
            foreach (var entity in incomeEntities)
            {
                // Entities without this buffer type are skipped, so one entity list can serve
                // every source type.
                if (!entityManager.HasComponent<T>(entity))
                {
                    continue;
                }

                foreach (var entry in entityManager.GetBuffer<T>(entity, true))
                {
                    amount += GetAmount(entry);
                }
            }

            // The total grows even by zero, and a source with amount 0 is still returned.
            income += amount;
            return new IncomeSource
            {
                Type = type,
                Amount = amount
            };
        }

        /// <summary>
        /// Pattern matching on a generic struct checks its actual type; any element type not listed
        /// here is worth 0. A buffer of such a type still adds nothing to the total.
        /// </summary>
        private static int GetAmount<T>(T entry) where T : struct, IBufferElementData
        {
            switch (entry)
            {
                case EndOfDayPurchaseResult purchase:
                    return purchase.SellingPrice;
                case EndOfDayCantinaPurchaseData cantinaPurchase:
                    return cantinaPurchase.SellingPrice;
                case EndOfDayVisitorHousingData housing:
                    return (int)housing.Price;
                default:
                    return 0;
            }
        }
    }
}
