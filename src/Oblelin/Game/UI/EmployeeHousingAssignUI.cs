/*
 * Builds two linked lists: shelters filtered by occupancy, and employees, optionally limited to
 * those without a shelter. While enabled, the widget rebuilds both lists whenever an employee is
 * assigned to or removed from housing. Choosing a filter rebuilds only the shelter list, and the
 * unassigned-only toggle rebuilds only the employee list. Housing changes come from dropping an
 * employee on a shelter, picking an employee while a shelter is selected, or pressing auto-assign.
 * Each refresh copies query results into a temporary NativeArray and disposes it before returning.
 */
using System;
using System.Linq;
using Oblelin.Engine.UI;
using Sirenix.OdinInspector;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.UI;
using UnityEngine.UI;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    /*
     * here we deal with only employees and rooms
     */
    public class EmployeeHousingAssignUI : UIWidget
    {
        [SerializeField]
        private OblelinStaticSelectionGroup m_housingFilterGroup;
        
        [SerializeField]
        private OblelinSelectionGroup m_shelterList;
        
        [SerializeField]
        private OblelinSelectionGroup m_employees;

        [SerializeField]
        private OblelinToggle m_unassignedEmployeesOnly;
        
        [SerializeField]
        private EntityViewUI m_dragProxyPrefab;

        [SerializeField]
        private OblelinButton m_autoAssignButton;

        public enum EmployeeHouseListFilter
        {
            All,
            Occupied,
            Empty
        }
        
        /// <summary>
        /// Init replaces this list with one built from the enum each time the widget is enabled.
        /// </summary>
        private SelectionList<EmployeeHouseListFilter> m_housingFilterSelection =
            new SelectionList<EmployeeHouseListFilter>(EnumTraits<EmployeeHouseListFilter>.Values);
        

        /// <summary>
        /// Created on the first shelter refresh and updated in place after that, so its OnSelect
        /// handler is attached only once.
        /// </summary>
        private SelectionList<Entity> m_shelterSelection;
        
        /// <summary>
        /// Created on the first employee refresh and updated in place after that, with
        /// OnSelectEmployee as its select callback.
        /// </summary>
        private SelectionList<Entity> m_employeeSelection;

        private void OnEnable()
        {
            m_autoAssignButton.OnClick.AddListener(AutoAssign);
            m_unassignedEmployeesOnly.OnValueChanged.AddListener(OnUnassignedOnlyToggleChanged);
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnHousingStateChanged);
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnHousingStateChanged);
            Init();
        }

        private void OnDisable()
        {
            m_autoAssignButton.OnClick.RemoveListener(AutoAssign);
            m_unassignedEmployeesOnly.OnValueChanged.RemoveListener(OnUnassignedOnlyToggleChanged);
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnHousingStateChanged);
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnHousingStateChanged);
        }
        
        private void OnHousingStateChanged(EmployeeHousingAssignData a)
        {
            RefreshEmployeeList();
            RefreshShelterList();
        }

        private void OnUnassignedOnlyToggleChanged(bool value)
        {
            RefreshEmployeeList();
        }
        
        private void Init()
        {
            m_housingFilterSelection = SelectionList.FromEnum<EmployeeHouseListFilter>();
            m_housingFilterSelection.SetOnSelect((filter, instant) => RefreshShelterList());
            m_housingFilterGroup.Setup(m_housingFilterSelection);


            // Picking the first filter (All) runs the filter callback, and that is what first
            // builds the shelter list.
            m_housingFilterSelection.SelectFirst(true);
            
            RefreshEmployeeList();
        }

        private void RefreshShelterList()
        {
            /*
             * refresh shelter selection
             */
            NativeArray<Entity> shelterEntities;
            // Each filter reads a different shelter query; the query's results are copied out so
            // the selection list can be filled from them.
            switch (m_housingFilterSelection.Selected)
            {
                case EmployeeHouseListFilter.All:
                    shelterEntities = HousingHelper.Shelters.ToEntityArray(Allocator.TempJob);
                    break;
                
                case EmployeeHouseListFilter.Occupied:
                    shelterEntities = HousingHelper.OccupiedShelters.ToEntityArray(Allocator.TempJob);
                    break;
                
                case EmployeeHouseListFilter.Empty:
                    shelterEntities = HousingHelper.EmptyShelters.ToEntityArray(Allocator.TempJob);
                    break;
                
                default:
                    // This is reached only if the selected value is not one of the three enum
                    // members.
                    throw new Exception($"Invalid filter selection {m_housingFilterSelection.Selected}");
            }

            // Disposes the temporary array when the block ends; the selection lists receive the
            // entities before that happens.
            using (shelterEntities) {
                if (m_shelterSelection == null) 
                {
                    m_shelterSelection = new SelectionList<Entity>(shelterEntities);
                    m_shelterSelection.OnSelect += (index, instant) => {
                        // A negative index means the selection was cleared, so the comparison
                        // state is cleared in both lists; otherwise both lists compare against the
                        // selected shelter.
                        if (index < 0) {
                            m_shelterList.ClearCompare<Entity>(instant, AnimationFactory.None);
                            m_employees.ClearCompare<Entity>(instant, AnimationFactory.None);
                        }
                        else {
                            m_shelterList.Compare(m_shelterSelection.Selected, instant);
                            m_employees.Compare(m_shelterSelection.Selected, instant);
                        }
                    };
                }
                else 
                {
                    m_shelterSelection.Update(shelterEntities);
                }
                    
                m_shelterList.SetSetupOverride((button, index) => {
                    button.ISetup(m_shelterSelection[index]);
                    // Dropping an employee onto a shelter is accepted only for entities that carry
                    // EmployeeTagComponent.
                    button.SetDroppable((Entity employee) =>
                    {
                        if (ECS.Has<EmployeeTagComponent>(employee))
                        {
                            // When the target shelter has a tenant and the dropped employee
                            // already lives somewhere, the two swap: if A lives in room 1 and B in
                            // room 2, dropping A on room 2 first moves B into room 1 and then
                            // moves A into room 2.
                            if (HousingHelper.TryGetTenant(m_shelterSelection[index], out var originTenant) 
                                && HousingHelper.TryGetEmployeeShelter(employee, out var originHouse))
                            {
                                HousingHelper.AssignEmployeeToHouse(
                                    new EmployeeHousingAssignData {
                                        Employee = originTenant,
                                        Room = originHouse
                                    });
                            }
                            
                            HousingHelper.AssignEmployeeToHouse(
                                new EmployeeHousingAssignData {
                                    Employee = employee,
                                    Room = m_shelterSelection[index]
                                });
                            return true;
                        }
                        return false;
                    });

                    // Only an occupied shelter can be dragged from, and it drags its tenant, shown
                    // through a pooled proxy view.
                    if (HousingHelper.TryGetTenant(m_shelterSelection[index], out var tenant))
                    {
                        button.SetDraggable(tenant,proxy: new PoolElement<EntityViewUI, Entity>(m_dragProxyPrefab, tenant));
                    }
                    else
                    {
                        button.ClearDraggable();
                    }
                });
            
                m_shelterList.Setup(m_shelterSelection);

                // The button is enabled by the total count of empty shelters, whatever filter is
                // selected.
                m_autoAssignButton.Interactable = HousingHelper.EmptyShelters.CalculateEntityCount() > 0;
            }
        }

        private void AutoAssign()
        {
            using var allEmployees = VisitorHelper.Employees.ToEntityArray(Allocator.TempJob);
            for (int i = 0; i < allEmployees.Length; i++)
            {
                
                // Employees who already have a shelter are skipped, so auto-assign only houses
                // those without one.
                if (!HousingHelper.TryGetEmployeeShelter(allEmployees[i], out var _))
                {
                    HousingHelper.AutoAssignEmployee(allEmployees[i]);
                }
            }
        }
        
        private void RefreshEmployeeList()
        {
            
            bool EmployeeFilter(Entity employee)
            {
                // With the toggle off every employee passes; with it on, only employees without a
                // shelter pass.
                return !m_unassignedEmployeesOnly.IsOn || !HousingHelper.TryGetEmployeeShelter(employee, out var _);
            }

            using var employeeEntities = VisitorHelper.Employees.ToEntityArray(Allocator.TempJob);
            if (m_employeeSelection == null) {
                m_employeeSelection = new SelectionList<Entity>(employeeEntities.Where(EmployeeFilter), OnSelectEmployee);
            }
            else {
                m_employeeSelection.Update(employeeEntities.Where(EmployeeFilter));
            }

            // Employees are sorted after the filter so that the order holds after each update.
            m_employeeSelection.Sort(EmployeeSort);
            
            m_employees.SetSetupOverride((button, index) => {
                var data = m_employeeSelection[index];

                button.ISetup(data);
                button.SetDraggable((data), proxy: new PoolElement<EntityViewUI, Entity>(m_dragProxyPrefab, data));
            });
            
            m_employees.Setup(m_employeeSelection);
        }

        private int EmployeeSort(Entity left, Entity right)
        {
            var leftAssigned = HousingHelper.TryGetEmployeeShelter(left, out var _);
            var rightAssigned = HousingHelper.TryGetEmployeeShelter(right, out var _);
            // Unassigned employees sort first. An assigned left against an unassigned right gives
            // 1, the reverse gives -1, and when both are in the same state the names decide.
            if (leftAssigned && !rightAssigned)
            {
                return 1;
            }
        
            if (!leftAssigned && rightAssigned)
            {
                return -1;
            }
        
            return left.NameSort(right);
        }

        private void OnSelectEmployee(Entity data, bool instant)
        {
            // Picking an employee assigns them to the selected shelter, if there is one; with no
            // shelter selected the pick only clears itself.
            if (m_shelterSelection.HasSelected) {
                HousingHelper.AssignEmployeeToHouse(
                    new EmployeeHousingAssignData {
                        Room = m_shelterSelection.Selected,
                        Employee = data
                    });
            }

            // The employee selection is cleared right away, so the list works as a one-shot action
            // and never keeps a highlighted employee.
            m_employeeSelection.Deselect(true);
        }

        public void ClearAll()
        {
            // Every occupied shelter is emptied, which leaves every employee without housing.
            using var occupiedShelters = HousingHelper.OccupiedShelters.ToEntityArray(Allocator.TempJob);
            for (int i = 0; i < occupiedShelters.Length; i++)
            {
                HousingHelper.RemoveEmployeeFromRoom(occupiedShelters[i]);
            }
        }
    }
}
