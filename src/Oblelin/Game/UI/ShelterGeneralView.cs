/*
 * Shows camp-wide housing figures: shelter count, empty shelters, employees and housed employees.
 * It also publishes a flag state that summarizes them. It refreshes instantly on enable and again,
 * with animation, on every housing assign or remove event. Listeners are added in OnEnable and
 * removed in OnDisable, so they are active only while the object is enabled.
 */
using System;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    public class ShelterGeneralView : MonoBehaviour, IUIEnumEventProvider<ShelterGeneralView.ShelterSystemState>
    {
        /// <summary>
        /// Flags combine. With no shelters and no housed employees, all three are set, because
        /// AllShelterFull compares 0 with 0.
        /// </summary>
        [Flags]
        private enum ShelterSystemState
        {
            NoShelter = 1 << 0,
            NoEmployeeAssigned = 1 << 1,
            AllShelterFull = 1 << 2,
        }

        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private TextTarget m_shelterCount;
        [SerializeField] private TextTarget m_emptyShelterCount;
        [SerializeField] private TextTarget m_employeeCount;
        [SerializeField] private TextTarget m_assignedEmployeeCount;
        /// <summary>
        /// Applied to the housed count whenever at least one employee has no shelter.
        /// </summary>
        [Header("State Color")]
        [SerializeField] private Color m_hasUnassignedColor;

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        private void OnEnable()
        {
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnEmployeeAssignedToShelter);
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnEmployeeRemovedFromShelter);
            Refresh(true);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnEmployeeAssignedToShelter);
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnEmployeeRemovedFromShelter);
        }

        private void OnEmployeeAssignedToShelter(EmployeeHousingAssignData data)
        {
            Refresh(false);
        }

        private void OnEmployeeRemovedFromShelter(EmployeeHousingAssignData data)
        {
            Refresh(false);
        }

        private void Refresh(bool instant)
        {
            // The temporary native array is disposed in the finally block, so it is released even
            // if a text update throws.
            var shelters = HousingHelper.Shelters.ToEntityArray(Allocator.TempJob);
            try
            {
                m_shelterCount.Set(shelters.Length);
                m_emptyShelterCount.Set(HousingHelper.EmptyShelters.CalculateEntityCount());
                var employees = VisitorHelper.EmployeeCount;
                // Housed count is total employees minus homeless ones. For example, 10 employees
                // with 3 homeless gives 7, and because 7 differs from 10 the field is tinted.
                var assignedEmployeeCount = employees - HousingHelper.HomelessEmployees.CalculateEntityCount();
                m_employeeCount.Set(employees);
                if (assignedEmployeeCount == employees)
                    m_assignedEmployeeCount.ResetColor();
                else m_assignedEmployeeCount.SetColor(m_hasUnassignedColor);
                m_assignedEmployeeCount.Set(assignedEmployeeCount);

                var state = (ShelterSystemState)0;

                state |= (shelters.Length == 0 ? ShelterSystemState.NoShelter : 0);
                state |= (assignedEmployeeCount == 0 ? ShelterSystemState.NoEmployeeAssigned : 0);
                // Set whenever the number of shelters equals the number of housed employees; for
                // example, 4 shelters and 4 housed employees sets it.
                state |= (shelters.Length == assignedEmployeeCount ? ShelterSystemState.AllShelterFull : 0);
                m_dispatcher.SetFlag(state, instant);
            }
            finally
            {
                shelters.Dispose();
            }
        }
    }
}
