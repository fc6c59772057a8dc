/*
 * Serializable option control kinds; None is last, at 3.
 */
using System;

namespace Oblelin.Game.UI
{
    [Serializable]
    public enum OptionType
    {
        ValueSwitch,
        ValueSlider,
        InputRebind,
        None
    }
}
