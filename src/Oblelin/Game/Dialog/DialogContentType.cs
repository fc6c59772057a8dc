/*
 * Separates ordinary dialog content from shopping-list content.
 */
using I2.Loc;

namespace Oblelin.Game.Dialog
{
    public enum DialogContentType
    {
        Normal,
        ShoppingList
    }
}
