/*
 * Puts the state dispatcher into the state matching the mission's status and adds that switch to
 * the animation process.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;

namespace Oblelin.Game.UI
{
    public class MissionStatusView : StateView<MissionData, MissionStatus>
    {
        protected override void UpdateState(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            process.Add(Dispatcher.SetState(Data.MissionStatus, instant, cancellationToken));
        }
    }
}
