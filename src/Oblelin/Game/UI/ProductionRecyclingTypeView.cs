/*
 * Sets the recycle-type state from the production entity, falling back to RecycleType.None when
 * the helper returns no value, so a state is always dispatched.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;

namespace Oblelin.Game.UI
{
    public class ProductionRecyclingTypeView : StateView<ProductionViewData, RecycleType>
    {
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var recycleType = ProductionHelper.GetRecycleType(Data.Entity);
            if (recycleType != null)
            {
                process.Add(Dispatcher.SetState(recycleType.Value, instant));
            }
            else
            {
                process.Add(Dispatcher.SetState(RecycleType.None, instant));
            }
        }
    }
}
