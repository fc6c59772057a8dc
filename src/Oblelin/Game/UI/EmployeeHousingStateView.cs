/*
 * Shows whether an employee entity currently has a shelter, as a flag state for the dispatcher.
 * Setting an entity subscribes the view to both the housing assign and housing remove events on
 * the event bus. Either event re-runs the state update, which asks the housing helper for a
 * shelter and sets or clears HasHousing. Both listeners are removed when the entity is released,
 * so every set must be paired with a release.
 */
using System;
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    public class EmployeeHousingStateView : StateView<Entity, EmployeeHousingStateView.HousingState>
    {
        [Flags]
        public enum HousingState
        {
            HasHousing = 1 << 0,
        }
        
        protected override bool IsValid(Entity data)
        {
            // Valid only for an entity that still exists and carries the employee tag.
            return base.IsValid(data) && ECS.Exists(data) && ECS.Has<EmployeeTagComponent>(data);
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var state = (HousingState)0;

            // The shelter found by the helper is discarded; only whether one exists matters, and
            // no shelter leaves the flag cleared.
            state |= HousingHelper.TryGetEmployeeShelter(Data, out var _) ? HousingState.HasHousing : 0;
            
            process.Add(Dispatcher.SetFlag(state, instant, cancellationToken));
        }

        protected override void OnDataSet(Entity data)
        {
            base.OnDataSet(data);
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnHousingStateUpdate);
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnHousingStateUpdate);
        }

        protected override void OnDataRelease(Entity data)
        {
            base.OnDataRelease(data);
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnHousingStateUpdate);
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnHousingStateUpdate);
        }

        private void OnHousingStateUpdate(EmployeeHousingAssignData data)
        {
            // The event payload is ignored, so a housing change for any employee triggers a
            // recompute with no animation.
            OnDataUpdated(AnimationFactory.None);
        }
    }
}
