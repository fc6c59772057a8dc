/*
 * End-of-day view data: current and previous employee reports, and happiness with its previous and
 * maximum values.
 */
using Oblelin.Game.TurnReport;

namespace Oblelin.Game.UI
{
    public struct EndOfDayEmployeeViewData
    {
        public TurnReportEmployeeData Current;
        public TurnReportEmployeeData Previous;
    }

    public struct EndOfDayHappinessData
    {
        public int Value;
        public int Previous;
        public int Max;
    }
}
