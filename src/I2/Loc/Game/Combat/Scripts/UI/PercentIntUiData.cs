/*
 * UI data holding an int, tagged INT_PERCENT rather than INT.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class PercentIntUiData : UiData<int>
    {
        public PercentIntUiData() : base(UiDataType.INT_PERCENT)
        {
        }
    }
}
