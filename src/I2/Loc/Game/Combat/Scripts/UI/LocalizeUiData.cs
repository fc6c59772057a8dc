/*
 * Holds a LocalizedString and shares the STRING tag with StringUiData.
 */
namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class LocalizeUiData : UiData<LocalizedString>
    {
        public LocalizeUiData() : base(UiDataType.STRING)
        {
        }
    }
}
