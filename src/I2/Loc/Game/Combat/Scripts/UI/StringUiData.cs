/*
 * UI data holding a plain string, tagged as UiDataType.STRING.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class StringUiData : UiData<string>
    {
        public StringUiData() : base(UiDataType.STRING)
        {
        }
    }
}
