/*
 * Serializable turn report data: lists of employee, energy, income, level, production, visitor and
 * research entries; the employee and energy entry layouts are defined here.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportData
    {
        public List<TurnReportEmployeeData> EmployeeData;
        public List<TurnReportEnergyData> EnergyData;
        public List<TurnReportIncomeData> IncomeData;
        public List<TurnReportLevelData> LevelData;
        public List<TurnReportProductionData> ProductionData;
        public List<TurnReportVisitorData> VisitorData;
        public List<TurnReportResearchData> ResearchData;
    }

    [Serializable]
    public struct TurnReportEmployeeData
    {
        /// <summary>
        /// Counts of employees, new hires and level-ups, then those lacking a home, a job or food.
        /// </summary>
        public int EmployeeCount;
        public int NewHires;
        public int GainedLevel;

        public int Homeless;
        public int JobLess;
        public int Hungry;

        public float[] Happiness;
    }

    [Serializable]
    public struct TurnReportEnergyData
    {
        public float EnergyEfficiency;
        public int EnergyProduced;
        public int EnergyConsumed;
        public int Stored;
        public int StorageSize;

        /// <summary>
        /// The increase fields sit beside the absolute efficiency and storage figures, and they are
        /// floats even where the base value is an int.
        /// </summary>
        public float EfficiencyIncrease;
        public float StorageIncrease;
        public float StorageSizeIncrease;
    }
}
