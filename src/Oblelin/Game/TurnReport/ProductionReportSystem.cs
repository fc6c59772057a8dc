/*
 * Production report provider whose default data is an empty TurnReportProductionData and whose
 * hooks all do nothing. Each finalized day therefore stores the default value.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Phase;
using Game.Harvesting.Scripts;
using static UnityEngine.EventSystems.EventTrigger;

namespace Oblelin.Game.TurnReport
{
    public class ProductionReportSystem : ReportProvider<TurnReportProductionData>
    {
        public override TurnReportProductionData GetDefaultData()
        {
            return new TurnReportProductionData()
            {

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
        }
    }
}
