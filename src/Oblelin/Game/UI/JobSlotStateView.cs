/*
 * Exposes whether a job slot has an assigned employee as a flag state on the base view's
 * dispatcher.
 */
using Oblelin.Engine.UI;
using System;
using Color = UnityEngine.Color;

namespace Oblelin.Game.UI
{
    public class JobSlotStateView : StateView<JobSlotReference, JobSlotStateView.State>
    {
        [Flags]
        public enum State
        {
            HasEmployeeAssigned = 1 << 0,
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // The dispatch joins the given process, and the flag is dispatched as false when the
            // slot has no employee.
            process.Add(Dispatcher.DispatchFlag(JobSlotStateView.State.HasEmployeeAssigned, Data.HasAssignedEmployee, instant, cancellationToken));
        }
    }
}
