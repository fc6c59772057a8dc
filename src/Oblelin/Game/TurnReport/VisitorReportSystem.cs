/*
 * Builds one day's visitor report. OnShipLanded adds each landed ship's passengers to Arrived as
 * ships land during the day. When the day is finalized, OnFinalize stores the total visitor count,
 * the passengers on landed ships with exactly one day remaining, and the homeless and hungry
 * counts. Left is copied from the previous report's LeavingNextDay instead of being counted.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Events;
using Unity.Collections;
using Oblelin.Game.Visitor;
using Unity.Entities;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.TurnReport
{
    public class VisitorReportSystem : ReportProvider<TurnReportVisitorData>
    {
        public override TurnReportVisitorData GetDefaultData()
        {
            // All counts start at zero. Arrived and LeavingNextDay are added onto these zeros.
            return new TurnReportVisitorData()
            {
               
            };
        }

        protected override void OnDisposed()
        {
            EventBus.RemoveListener<Entity>(ShipEvents.SHIP_LANDED, OnShipLanded);
        }

        protected override void OnInitialize()
        {
            EventBus.AddListener<Entity>(ShipEvents.SHIP_LANDED, OnShipLanded);
        }

        protected override void OnFinalize()
        {
            // Total visitor count
            m_current.Count = VisitorHelper.Visitors.CalculateEntityCount();

            // Visitor leaving next day
            var query = ECS.EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<SpaceshipTagComponent>(),
                ComponentType.ReadOnly<HasLandingPadComponent>()
            );

            try
            {
                var spaceshipEntitites = query.ToEntityArray(Allocator.TempJob);

                try
                {
                    foreach (var ship in spaceshipEntitites)
                    {
                        // Only ships with exactly one remaining day count towards LeavingNextDay.
                        if (ship.Get<RemainingDaysComponent>().Value != 1)
                        {
                            continue;
                        }

                        var passenger = ship.GetDynamicBuffer<PassengerComponent>();
                        m_current.LeavingNextDay += passenger.Length;
                    }

                    // Previous gives the default of 0 when there is no history, so Left is 0 on
                    // the first day.
                    m_current.Left = Previous.LeavingNextDay;

                    m_current.Homeless = HousingHelper.HomelessVisitors.CalculateEntityCount();
                    m_current.Hungry = VisitorHelper.HungryVisitors.CalculateEntityCount();
                }
                finally
                {
                    spaceshipEntitites.Dispose();
                }
            }
            finally
            {
                query.Dispose();
            }
        }

        private void OnShipLanded(Entity ship)
        {
            // Adds the landed ship's passenger count as soon as the SHIP_LANDED event arrives.
            m_current.Arrived += ship.GetDynamicBuffer<PassengerComponent>().Length;
        }
    }
}
