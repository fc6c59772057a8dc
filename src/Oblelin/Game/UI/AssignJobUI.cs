/*
 * Lets the player assign employees to building job slots. A group filter narrows the building
 * list, and each shown building exposes its slots through one shared slot selection. Clicking an
 * employee button assigns that employee to the selected slot. Setup builds the filter, then the
 * building list, then the employee list, in that order because each step reads the selection made
 * by the step before it. Every change to the filter, slot, toggle or assignment rebuilds the
 * employee list and calls Refresh, which pushes the state flags to the dispatcher and sets whether
 * auto-assign can be used.
 */
using System;
using System.Collections.Generic;
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using I2.Loc;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class AssignJobUI : UIWidget, IUICustomEventProvider
    {
        [SerializeField] private OblelinSelectionGroup m_buildingFilter;

        [SerializeField] private ListView m_buildingList;

        [SerializeField] private AssignJobBuildingUI m_buildingAssigningPrefab;

        [SerializeField] private DataList<Entity, OblelinButton> m_employees;

        [SerializeField] private OblelinToggle m_showUnemployedOnly;

        [SerializeField] private EntityViewUI m_dragProxy;

        [SerializeField] private JobSlotViewDispatcher m_selectedSlotView;

        [SerializeField] private OblelinButton m_autoAssignButton;

        /// <summary>
        /// Exposes the private State enum so its values can be dispatched as extra UI events next
        /// to the built-in ones.
        /// </summary>
        public Type AdditionalEvents => typeof(State);

        private SelectionList<JobSlotReference> m_jobSlotSelection;
        private SelectionList<BuildingGroupConfig> m_buildingFilterSelection;

        /// <summary>
        /// Counts buildings that have at least one job slot, ignoring the group filter; Refresh
        /// raises NoBuilding only when this is zero.
        /// </summary>
        private int m_buildingCount;

        /// <summary>
        /// Each flag is a single bit, cast to UIEventMask in Refresh and switched on or off on its
        /// own.
        /// </summary>
        private enum State
        {
            NoEmployee = 1 << 20,
            NoBuilding = 1 << 21,
            NoSlotSelected = 1 << 22
        }

        /// <summary>
        /// Each listener added here is removed in OnDisable, so enabling the widget again does not
        /// deliver events twice.
        /// </summary>
        private void OnEnable()
        {
            m_autoAssignButton.OnClick.AddListener(AutoAssign);
            m_showUnemployedOnly.OnValueChanged.AddListener(OnToggleUnemployedOnly);
            EventBus.AddListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnEmployeeUnassigned);
            OblelinInputModule.OnClickNothing += OnClickNothing;
        }

        private void OnDisable()
        {
            // The building rows are cleared on disable, so the next show builds them fresh through
            // Setup.
            m_buildingList.Clear();
            m_autoAssignButton.OnClick.RemoveListener(AutoAssign);
            m_showUnemployedOnly.OnValueChanged.RemoveListener(OnToggleUnemployedOnly);
            EventBus.RemoveListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnEmployeeUnassigned);
            OblelinInputModule.OnClickNothing -= OnClickNothing;
        }


        protected override void OnShowBegin()
        {
            Setup();
        }

        public void Setup()
        {
            SetupBuildingFilter();
            SetupBuildingList();
            SetupEmployeeList();
            Refresh(true);
        }

        private void SetupBuildingList()
        {
            // The selection covers every job slot, and the same instance goes to each building
            // row, so a slot picked in any row is the one selection this widget reads.
            m_jobSlotSelection = new SelectionList<JobSlotReference>(JobSystemHelper.GetAllSlots(), OnSelectJobSlot);
            m_jobSlotSelection.OnSelect += OnSelectJobSlot;
            m_buildingList.Clear();
            var index = 0;
            using (var entities = JobSystemHelper.Buildings.ToEntityArray(Allocator.Temp))
            {
                foreach (var entity in entities)
                {
                    // Buildings with an empty JobSlotData buffer are skipped and not counted.
                    if (ECS.GetDynamicBuffer<JobSlotData>(entity).Length <= 0) continue;
                    // The count is taken before the filter check: with three staffed buildings and
                    // a selected group holding one of them, one row is shown but the count is
                    // three.
                    index++;
                    if (m_buildingFilterSelection.Selected == null ||
                        m_buildingFilterSelection.Selected.Buildings.Contains(ECS.GetConfig<BuildingConfig>(entity)))
                    {
                        m_buildingList.Add(m_buildingAssigningPrefab).Setup((entity, m_jobSlotSelection));
                    }
                }
            }

            m_buildingCount = index;
        }

        private void OnSelectJobSlot(int index, bool instant)
        {
            Refresh(instant);
        }

        private void SetupBuildingFilter()
        {
            // The list is rebuilt in BuildingGroupOrder order; a group type with no matching
            // config is skipped, and each type adds only its first match.
            m_filterGroups.Clear();
            var buildingGroups = ObjectDatabase.Instance.GetObjectsCached<BuildingGroupConfig>();
            var buildsOrder = SingletonScriptableObject<BasePlanningUIConfig>.Instance.BuildingGroupOrder;
            foreach (var groupType in buildsOrder)
            {
                var index = buildingGroups.FindIndex(g => BasePlanningUIConfig.ConvertCategory(g.GroupType) == groupType);
                if (index >= 0)
                {
                    m_filterGroups.Add(buildingGroups[index]);
                }
            }

            m_buildingFilterSelection = new SelectionList<BuildingGroupConfig>();
            m_buildingFilter.Setup(m_buildingFilterSelection);
            m_buildingFilterSelection.SetSetupOverride((component, group) =>
            {
                // The null entry gets the general "all" label; every other entry shows its group
                // name.
                LocalizedString localizedString = group == null ? (LocalizedString) "UI/ui_general_all" : group.GeneralInfo.Name;
                component.ISetup(localizedString);
            });
            // Null is added first, so it stays at index 0 and means no filter, and SelectFirst
            // lands on it.
            m_buildingFilterSelection.Add(null);
            m_buildingFilterSelection.SelectFirst(true);
            // The handler is attached after the first selection, so picking the null entry here
            // does not rebuild the building list; Setup does that next.
            m_buildingFilterSelection.SetOnSelect(OnSelectBuildingGroup);
            using (var buildings = JobSystemHelper.Buildings.ToEntityArray(Allocator.Temp))
            {
                UpdateBuildingFilters(buildings);
            }
        }

        /// <summary>
        /// Keeps only groups that hold at least one existing building whose config declares job
        /// slots, adding or removing entries to match. If the selected group is removed, the
        /// selection falls back to the first entry, the unfiltered one. Unlike SetupBuildingList,
        /// this check reads the config's JobSlots and not the entity's slot buffer.
        /// </summary>
        private void UpdateBuildingFilters(NativeArray<Entity> buildings)
        {
            var hasEmployeeBuildings = new HashSet<BuildingConfig>();
            foreach (var entity in buildings)
            {
                var building = ECS.GetConfig<BuildingConfig>(entity);
                if (building.JobSlots.Count > 0)
                {
                    hasEmployeeBuildings.Add(building);
                }
            }

            foreach (var group in m_filterGroups)
            {
                var hasBuilding = false;
                foreach (var building in group.Buildings)
                {
                    if (hasEmployeeBuildings.Contains(building))
                    {
                        hasBuilding = true;
                        break;
                    }
                }

                var isContained = m_buildingFilterSelection.Contains(group);
                if (isContained && !hasBuilding)
                {
                    m_buildingFilterSelection.Remove(group);
                }
                else if (!isContained && hasBuilding)
                {
                    m_buildingFilterSelection.Add(group);
                }
            }

            if (!m_buildingFilterSelection.HasSelected)
            {
                m_buildingFilterSelection.SelectFirst(false);
            }
        }

        private void OnSelectBuildingGroup(BuildingGroupConfig group, bool instant)
        {
            // Rebuilding the rows creates a new slot selection, so any selected slot is dropped
            // when the group changes.
            SetupBuildingList();
            Refresh(false);
        }

        private void SetupEmployeeList()
        {
            var employees = VisitorHelper.Employees.ToEntityArray(Allocator.Temp);
            try
            {
                // The array is sorted by name and then sorted again, by quality for the selected
                // slot or otherwise by job; the second sort sets the final order.
                employees.Sort(VisitorSortTypeExtensions.NameComparer);

                if (m_jobSlotSelection.HasSelected)
                {
                    employees.Sort(VisitorSortTypeExtensions.CreateComparer(new Comparison<Entity>(EmployeeQualitySort)));
                }
                else
                {
                    employees.Sort(VisitorSortTypeExtensions.JobComparer);
                }

                m_employees.SetSetupOverride(SetEmployeeElement);
                // FilterEmployee decides which of the sorted entities get a button, and the setup
                // override wires each button's click.
                m_employees.Set(employees, 0, FilterEmployee);
            }
            finally
            {
                // The temporary array is disposed in finally, so it is freed even if sorting or
                // setup throws.
                employees.Dispose();
            }
        }

        private bool FilterEmployee(Entity employee)
        {
            var isDisplay = true;

            // With the toggle on, any employee already assigned to a building is hidden.
            if (m_showUnemployedOnly.IsOn && JobSystemHelper.IsAssignedToBuilding(employee))
            {
                isDisplay = false;
            }

            // The employee who already holds the selected slot is left out of the candidates.
            if (m_jobSlotSelection.HasSelected && m_jobSlotSelection.Selected.HasAssignedEmployee &&
                m_jobSlotSelection.Selected.Data.CompanionEntity == employee)
            {
                isDisplay = false;
            }

            return isDisplay;
        }

        private void SetEmployeeElement(OblelinButton instance, Entity data)
        {
            // Old listeners are removed first, so a button that is set up again calls
            // OnSelectEmployee only for its current entity.
            instance.OnClick.RemoveAllListeners();
            instance.OnClick.AddListener(() => { OnSelectEmployee(data); });
            instance.ISetup(data);
        }

        private int EmployeeQualitySort(Entity left, Entity right)
        {
            if (!m_jobSlotSelection.HasSelected)
            {
                return 0;
            }

            // Assignment status is compared first, and only ties fall through to the quality
            // comparison.
            var result = VisitorSortTypeExtensions.JobAssignedSort(left, right);
            if (result != 0)
            {
                return result;
            }

            var jobSlot = m_jobSlotSelection.Selected;
            var leftValue = BuildingQualityUtils.CalculateEmployeeProvidedQuality(jobSlot.Building, left, jobSlot.Index);
            var rightValue =
                BuildingQualityUtils.CalculateEmployeeProvidedQuality(jobSlot.Building, right, jobSlot.Index);
            // Subtracting left from right puts higher quality first: right 5 and left 2 give 3, so
            // right sorts earlier.
            return (int) (rightValue - leftValue);
        }

        private void OnSelectJobSlot(JobSlotReference slot, bool instant)
        {
            SetupEmployeeList();
            Refresh(instant);
        }

        private void OnToggleUnemployedOnly(bool active)
        {
            SetupEmployeeList();
            Refresh(false);
        }

        private void OnSelectEmployee(Entity employee)
        {
            if (!m_jobSlotSelection.HasSelected)
            {
                return;
            }

            // An assignment changes both the filtering and the quality order, so the list is
            // rebuilt after it.
            m_jobSlotSelection.Selected.AssignEmployee(employee);
            SetupEmployeeList();
            Refresh(false);
        }

        private void OnEmployeeUnassigned((BuildingConfig Building, Entity Visitor) evt)
        {
            SetupEmployeeList();
            Refresh(false);
        }

        private void Refresh(bool instant)
        {
            var process = AnimationFactory.Create();
            process.Add(m_dispatcher.Dispatch((UIEventMask) State.NoEmployee, VisitorHelper.EmployeeCount == 0, instant));
            process.Add(m_dispatcher.Dispatch((UIEventMask) State.NoBuilding, m_buildingCount == 0, instant));
            process.Add(m_dispatcher.Dispatch((UIEventMask) State.NoSlotSelected, !m_jobSlotSelection.HasSelected, instant));
            // Auto-assign is usable only when some slot has no employee and at least one employee
            // is unassigned.
            var canAutoAssign = JobSystemHelper.GetAllSlots().Find(slot => !slot.HasAssignedEmployee) != null &&
                                JobSystemHelper.UnassignedEmployees.CalculateEntityCount() > 0;
            m_autoAssignButton.Interactable = canAutoAssign;

            // With a slot selected, the slot view and the employee buttons are compared against it
            // and filtered by the slot's character attributes; otherwise all of that is cleared.
            if (m_jobSlotSelection.HasSelected)
            {
                m_selectedSlotView.Setup(m_jobSlotSelection.Selected, process, instant);
                m_selectedSlotView.Compare(m_jobSlotSelection.Selected, instant, process);
                ViewFilter<JobSlotReference, CharacterAttribute>.Filter(m_employees.ListRoot, m_jobSlotSelection.Selected);
                m_employees.ListRoot.Compare(m_jobSlotSelection.Selected, instant, process);
            }
            else
            {
                m_selectedSlotView.Clear(instant, process);
                m_selectedSlotView.gameObject.ClearCompare<JobSlotReference>(instant, process);
                ViewFilter<JobSlotReference, CharacterAttribute>.ClearFilter(m_employees.ListRoot.gameObject);
                m_employees.ListRoot.ClearCompare<JobSlotReference>(instant, process);
            }
        }

        public void AutoAssign()
        {
            // After the helper fills the slots, the list is rebuilt so the moved employees are
            // sorted and filtered again.
            JobSystemHelper.AutoAssignUnemployedEmployees();
            SetupEmployeeList();
            Refresh(false);
        }

        public void ResetAll()
        {
            // Every slot is emptied first, and the list is then rebuilt a single time.
            JobSystemHelper.GetAllSlots().ForEach(slot => slot.UnassignEmployee());
            SetupEmployeeList();
            Refresh(false);
        }

        public void OnClickNothing()
        {
            // Clicking empty space deselects the slot, and the list is rebuilt into job order.
            // Deselect raises OnSelect with index -1, whose handler refreshes the state flags.
            m_jobSlotSelection.Deselect();
            SetupEmployeeList();
        }

        private List<BuildingGroupConfig> m_filterGroups = new List<BuildingGroupConfig>();

        public struct JobSlot
        {
            public Entity Building;
            public int JobSlotIndex;
        }
    }
}
