/*
 * Chart label with a position, radius, localized name and value.
 */
using I2.Loc;

namespace Oblelin.Game.UI
{
    public struct ChartLabelData
    {
        public float Position;
        public float Radius;
        public LocalizedString Name;
        public float Value;
    }
}
