/*
 * How a UI data value is typed, including three percent forms.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    public enum UiDataType
    {
        INT,
        FLOAT,
        STRING,
        ENUM,
        PERCENT,
        INT_PERCENT,
        FLOAT_PERCENT,
    }
}
