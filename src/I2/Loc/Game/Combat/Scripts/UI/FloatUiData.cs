/*
 * UI data holding a float, tagged as UiDataType.FLOAT.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class FloatUiData : UiData<float>
    {
        public FloatUiData() : base(UiDataType.FLOAT)
        {
        }
    }
}
