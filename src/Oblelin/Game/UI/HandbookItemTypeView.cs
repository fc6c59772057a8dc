/*
 * Maps a handbook entry's type enum directly onto a dispatcher state and adds that transition to
 * the animation process.
 */
using Oblelin.Engine.UI;
using System.Threading;

namespace Oblelin.Game.UI
{
    public class HandbookItemTypeView : StateView<HandbookItemData, HandbookTypeEnum>
    {
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            process.Add(Dispatcher.SetState(Data.TypeEnum,instant,cancellationToken));
        }
    }
}
