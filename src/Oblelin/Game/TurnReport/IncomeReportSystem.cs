/*
 * Builds the day's income report from entities that carry any one of three end-of-day result
 * components: store purchases, cantina purchases or visitor housing. When the day is finalized, it
 * resets the total and builds one IncomeSource per source type. Each builder call receives the
 * running total by reference. The change from the previous report's total is then stored.
 */
using Oblelin.Engine.GeneralECS.Common;
using Game.BaseCamp;
using Oblelin.Game.Phase;
using Oblelin.Game.Research;
using Oblelin.Game.Visitor;
using Oblelin.Engine.Events;
using Unity.Entities;
using Unity.Collections;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Cantina;

namespace Oblelin.Game.TurnReport
{
    public partial class IncomeReportSystem : ReportProvider<TurnReportIncomeData>
    {
        /// <summary>
        /// The Any filter matches an entity that has at least one of the three components. The
        /// query is built by the factory passed to the wrapper.
        /// </summary>
        private EntityQueryWrapper m_incomeQuery = new(() => ECS.EntityManager
            .CreateEntityQuery(
                new EntityQueryDesc
                {
                    Any = new ComponentType[]
                    {
                        ComponentType.ReadOnly<EndOfDayPurchaseResult>(),
                        ComponentType.ReadOnly<EndOfDayCantinaPurchaseData>(),
                        ComponentType.ReadOnly<EndOfDayVisitorHousingData>(),
                    },
                }
            )
        );

        public override TurnReportIncomeData GetDefaultData()
        {
            return new TurnReportIncomeData()
            {
                Income = 0,
                IncomeSources = new IncomeSource[0]
            };
        }

        protected override void OnInitialize()
        {
        }

        protected override void OnDisposed()
        {
        }

        protected override void OnFinalize()
        {
            var incomeEntities = m_incomeQuery.Query.ToEntityArray(Allocator.TempJob);

            try
            {
                // Zeroed first, because each GetIncomeSource call below receives this total by
                // ref.
                m_current.Income = 0;
                // The order in the array is Store, then Dormitory, then Cantina.
                m_current.IncomeSources = new IncomeSource[]
                {
                    GetIncomeSource<EndOfDayPurchaseResult>(
                        IncomeSourceType.Store, in incomeEntities, ref m_current.Income),
                    GetIncomeSource<EndOfDayVisitorHousingData>(
                        IncomeSourceType.Dormitory, in incomeEntities, ref m_current.Income),
                    GetIncomeSource<EndOfDayCantinaPurchaseData>(
                        IncomeSourceType.Cantina, in incomeEntities, ref m_current.Income),
                };
                // For example, an income of 500 against a previous 420 gives an increase of 80. On
                // the first day, the previous income is the default of 0.
                m_current.IncomeIncrease = m_current.Income - Previous.Income;
            }
            finally
            {
                // Disposed in finally, so the TempJob array is released even if a builder call
                // throws.
                incomeEntities.Dispose();
            }
        }
    }
}
