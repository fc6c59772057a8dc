/*
 * Derives two independent flags from production data and sends them to the dispatcher in one call.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;

namespace Oblelin.Game.UI
{
    public class ProductionStateView : StateView<ProductionViewData, ProductionStateView.ProductionState>
    {
        [Flags]
        public enum ProductionState
        {
            Completed     = 0x0000_0001,
            CompletedNextDay     = 0x0000_0002,
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Starts from no flags, and both can end up set: remaining 0 with normalized next-day
            // progress 1.2 gives Completed|CompletedNextDay, while remaining 5 with 0.4 gives
            // neither.
            ProductionState state = 0;
            if (Data.RemainingProduction == 0) state |= ProductionState.Completed;
            if (Data.NormalizedNextDayProgress >= 1) state |= ProductionState.CompletedNextDay;
            
            process.Add(Dispatcher.SetFlag(state, instant, cancellationToken));
        }
    }
}
