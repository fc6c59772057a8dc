/*
 * Binds the generic view dispatcher to item stack instances and adds no behaviour of its own.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;

namespace Oblelin.Game.UI
{
    public class ItemStackViewDispatcher : ViewDispatcher<ItemStackInstance> { }
}
