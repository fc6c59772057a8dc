/*
 * Serializable income chart section with a name, rotation and percentage.
 */
using System;
using I2.Loc;

namespace Oblelin.Game.UI
{
    [Serializable]
    public struct IncomeChartSectionData
    {
        public LocalizedString Name;
        public float Rotation;
        public float Percentage;
    }
}
