/*
 * Chart element with a localized name and a float value.
 */
using I2.Loc;

namespace Oblelin.Game.UI
{
    public struct ChartElementData
    {
        public LocalizedString Name;
        public float Value;
    }
}
