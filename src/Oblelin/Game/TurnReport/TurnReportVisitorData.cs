/*
 * One day's visitor numbers. ToString prints only the arrived, leaving-next-day and homeless
 * counts.
 */
using System;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportVisitorData
    {
        public int Count;
        public int Arrived;
        public int LeavingNextDay;
        public int Left;
        public int Homeless;
        public int Hungry;
        
        public override string ToString()
        {
            return $"  Arrived: {Arrived}\n" +
                   $"    Leaving Next Day: {LeavingNextDay}\n" +
                   $"    Homeless: {Homeless}";
        }
    }
}
