/*
 * On each state update, sets or unsets the Employed flag depending on whether the entity is
 * assigned to a building. The instant and cancellation arguments are passed through to the
 * dispatch.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;
using System;
using System.Threading;

namespace Oblelin.Game.UI
{
    public class EmployeeJobStateView : StateView<Entity, EmployeeJobStateView.State>
    {
        [Flags]
        public enum State
        {
            Employed = 1 << 0,
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var value = JobSystemHelper.IsAssignedToBuilding(Data);
            process.Add(Dispatcher.DispatchFlag(State.Employed, value, instant, cancellationToken));
        }
    }
}
