/*
 * How a stat value is shown; Normal is 0.
 */
namespace Oblelin.Game.UI
{
    public enum StatValueType
    {
        Normal,
        Percent,
        Integer,
        Localize
    }
}
