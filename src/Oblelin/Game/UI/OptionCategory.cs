/*
 * Serializable settings categories, numbered 0 to 3.
 */
using System;

namespace Oblelin.Game.UI
{
    [Serializable]
    public enum OptionCategory
    {
        General,
        Graphics,
        Audio,
        KeyBindings
    }
}
