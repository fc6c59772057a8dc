/*
 * Visitor state row with a localized name and an int value.
 */
using I2.Loc;

namespace Oblelin.Game.UI
{
    public struct VisitorStateViewData
    {
        public LocalizedString Name;
        public int Value;
    }
}
