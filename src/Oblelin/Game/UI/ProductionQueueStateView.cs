/*
 * Raises the IsLocked flag for a production queue whenever its data reports it is not unlocked,
 * and adds the dispatch to the animation process.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class ProductionQueueStateView : StateView<ProductionViewData.Queue, ProductionQueueState>
    {
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            process.Add(Dispatcher.DispatchFlag(ProductionQueueState.IsLocked, !Data.IsUnlocked, instant, cancellationToken));
        }
    }
}
