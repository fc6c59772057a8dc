/*
 * Daily income report: a list of sources, each a building entity with an int amount.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    [Serializable]
    public struct DailyIncomeData
    {
        public List<DailyIncomeSource> Incomes;
    }

    [Serializable]
    public struct DailyIncomeSource
    {
        public Entity Building;
        public int Amount;
    }
}
