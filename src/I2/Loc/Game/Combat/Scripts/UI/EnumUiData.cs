/*
 * UI data for any enum type, tagged as UiDataType.ENUM.
 */
using System;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class EnumUiData<T> : UiData<T>
        where T : Enum
    {
        public EnumUiData() : base(UiDataType.ENUM)
        {
        }
    }
}
