/*
 * UI data holding an int, tagged as UiDataType.INT.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class IntUiData : UiData<int>
    {
        public IntUiData() : base(UiDataType.INT)
        {
        }
    }
}
