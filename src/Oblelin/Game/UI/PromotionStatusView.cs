/*
 * Puts the dispatcher into whatever status the promotion data currently reports.
 */
using System.Threading;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class PromotionStatusView : StateView<PromotionData, PromotionStatus>
    {
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            Dispatcher.SetState(Data.PromotionStatus, instant, cancellationToken);
        }
    }
}
