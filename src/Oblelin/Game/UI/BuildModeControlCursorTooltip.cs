/*
 * Declares a UI widget with no behavior beyond its UIWidget base.
 */
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class BuildModeControlCursorTooltip : UIWidget
    {
    }
}
