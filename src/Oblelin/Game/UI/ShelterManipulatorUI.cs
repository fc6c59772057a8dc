/*
 * Shows a room's shelter, its building and its current tenant, and reacts to housing changes for
 * that room. Refresh sets the tenant flag on the dispatcher, sets up the shelter views with the
 * room entity and the building views with the room's parent entity, and then either sets up or
 * clears the tenant views. Listeners for the housing assign and remove events are added in the
 * room's event context when data is set and removed again on release; either event refreshes the
 * view.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using System;
using System.Threading;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// View for the shelter of a <see cref="RoomComponent"/>. A valid data simply a shelter <see cref="Entity"/>.
    /// </summary>
    public class ShelterManipulatorUI : EntityViewUI, IUIEnumEventProvider<ShelterManipulatorUI.ShelterState>
    {
        [Flags]
        enum ShelterState
        {
            /// <summary>
            /// This is the only flag, so the state is 0 when the room has no tenant.
            /// </summary>
            HasTenant = 1 << 0
        }

        [SerializeField] private UIEventDispatcher m_dispatcher = null;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        [SerializeField] private DataReceiver<Entity>[] m_shelterViews = null;
        [SerializeField] private DataReceiver<Entity>[] m_buildingViews = null;
        [SerializeField] private DataReceiver<Entity>[] m_tenantViews = null;

        protected override bool IsValid(Entity data)
        {
            // Requires RoomComponent; Refresh also reads the Parent component to find the
            // building.
            return base.IsValid(data) && data.Has<RoomComponent>();
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            bool hasTenant = HousingHelper.TryGetTenant(Data, out var tenant);
            ShelterState state = 0;
            // Example: a room with a tenant yields HasTenant, and an empty room yields 0.
            state |= hasTenant ? ShelterState.HasTenant : 0;
            process.Add(m_dispatcher.SetFlag(state, instant, cancellationToken));

            ISetupable<Entity>[] setupables = m_shelterViews;
            setupables.Setup(Data, process, instant, cancellationToken);

            setupables = m_buildingViews;
            // The room's Parent entity is taken as the building.
            setupables.Setup(Data.Get<Parent>().Value, process, instant, cancellationToken);

            if (hasTenant)
            {
                setupables = m_tenantViews;
                setupables.Setup(tenant, process, instant, cancellationToken);
            }
            else
            {
                IClearable<Entity>[] clearables = m_tenantViews;
                // The same receivers are viewed as clearables, so an empty room shows no former
                // tenant.
                clearables.Clear(process, instant);
            }
        }

        protected override void OnDataSet(Entity data)
        {
            // Paired with OnDataRelease, which removes the same two handlers from the same
            // context.
            EventBus.WithContext(data).AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnEmployeeAssigned);
            EventBus.WithContext(data).AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnEmployeeRemoved);
        }

        protected override void OnDataRelease(Entity data)
        {
            EventBus.WithContext(data).RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnEmployeeAssigned);
            EventBus.WithContext(data).RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnEmployeeRemoved);
        }

        private void OnEmployeeAssigned(EmployeeHousingAssignData data)
        {
            // Both events take this same path and ignore their payload.
            OnDataUpdated(AnimationFactory.None);
        }
        
        private void OnEmployeeRemoved(EmployeeHousingAssignData data)
        {
            OnDataUpdated(AnimationFactory.None);
        }

        public void RemoveTenant()
        {
            // Does nothing when there is no data or when the room has no TenantComponent.
            if (HasData && Data.Has<TenantComponent>())
            {
                HousingHelper.RemoveEmployeeFromRoom(Data);
            }
        }
    }
}
