/*
 * UI data holding a float, tagged FLOAT_PERCENT rather than FLOAT.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class PercentFloatUiData : UiData<float>
    {
        public PercentFloatUiData() : base(UiDataType.FLOAT_PERCENT)
        {
        }
    }
}
