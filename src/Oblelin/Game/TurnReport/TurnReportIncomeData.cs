/*
 * One day's income: the total, its change from the previous day and the amount per source.
 * ToString puts each source on its own line.
 */
using System;
using System.Linq;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportIncomeData
    {
        public int Income;
        public int IncomeIncrease;
        public IncomeSource[] IncomeSources;

        public override string ToString()
        {
            return $"Total:{Income}\n    {string.Join("\n   ", IncomeSources)}\n";
        }
    }
}
