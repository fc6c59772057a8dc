/*
 * One income entry: the source type and the amount it brought in, printed as "Type: Amount".
 */
using System;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct IncomeSource
    {
        public IncomeSourceType Type;
        public int Amount;

        public override string ToString()
        {
            return $"{Type}: {Amount}";
        }
    }
}
