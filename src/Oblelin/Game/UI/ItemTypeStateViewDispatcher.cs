/*
 * Switches a state view to the item type in the bound item quantity's config, so visuals keyed by
 * item type follow the item.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
// ReSharper disable SuggestVarOrType_Elsewhere

namespace Oblelin.Game.UI
{
    public class ItemTypeStateViewDispatcher : StateView<ItemQuantity, ItemType>
    {
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            this.Dispatcher.SetState(Data.Config.ItemType);
        }
    }
}
