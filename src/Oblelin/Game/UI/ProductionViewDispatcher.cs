/*
 * Binds the generic view dispatcher to production view data without adding behaviour.
 */
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class ProductionViewDispatcher : ViewDispatcher<ProductionViewData>
    {
    }
}
