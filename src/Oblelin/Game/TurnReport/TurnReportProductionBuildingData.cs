/*
 * The outer struct has no fields; only the nested ProductionData holds the base production, added,
 * total required and amount integers.
 */
using System;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportProductionBuildingData
    {
        public struct ProductionData
        {
            public int BaseProduction;
            public int Added;
            public int TotalRequired;
            public int Amount;
        }
    }
}
