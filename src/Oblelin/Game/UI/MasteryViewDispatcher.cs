/*
 * Forwards the mastery data through a broadcast setup that names this view in its setupable list,
 * and adds that work to the animation process.
 */
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class MasteryViewDispatcher : ViewUI<MasteryUIData>
    {
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            process.Add(this.ISetup<MasteryUIData>(Data, SetupParameter.Broadcast(instant, true, cancellationToken), new IGenericSetupable[] { this }));
        }
    }
}
