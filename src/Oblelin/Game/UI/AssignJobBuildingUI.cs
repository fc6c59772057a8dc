/*
 * Shows one building's name, icon and job slots, with one AssignJobBuildingSlotUI per slot, and
 * all the slots share a single selection list. Setting the data subscribes to that list's OnSelect
 * and refreshes right away; releasing it unsubscribes. A refresh rebuilds the slot list, and each
 * slot accepts dropped employees. The building widget marks itself Selected when the list's
 * selected slot belongs to it.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.UI;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class AssignJobBuildingUI : DataWidget<(Entity building, SelectionList<JobSlotReference> selection)>, 
        IRefreshable
    {
        [SerializeField]
        private TextMeshProUGUI m_buildingName;
        
        [SerializeField]
        private Image m_buildingIcon;

        [SerializeField]
        private EntityViewDispatcher m_buildingView;

        [SerializeField]
        private DataList<JobSlotReference, AssignJobBuildingSlotUI> m_slotList = new DataList<JobSlotReference, AssignJobBuildingSlotUI>();

        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.Selected;

        /// <summary>
        /// The widget stops being valid once its building entity has been destroyed.
        /// </summary>
        protected override bool IsValid => base.IsValid && ECS.Exists(Data.building);

        protected override void OnDataRelease((Entity building, SelectionList<JobSlotReference> selection) data)
        {
            data.selection.OnSelect -= OnSelectSlot;
        }

        protected override void OnDataSet((Entity building, SelectionList<JobSlotReference> selection) data)
        {
            data.selection.OnSelect += OnSelectSlot;
            Refresh(AnimationFactory.None, true);
        }

        public void Refresh(IAnimationProcess process, bool instant)
        {
            // Refresh is public through IRefreshable, so it can be called before data is set or
            // after the building is gone, and in those cases it does nothing.
            if (!HasData || !ECS.Exists(Data.building)) return;
            var building = ECS.GetConfig<BuildingConfig>(Data.building);
            var generalinfo = building.GeneralInfo;
            var slots = JobSystemHelper.GetBuildingSlots(Data.building);

            m_buildingName.text = generalinfo.Name;

            m_buildingIcon.sprite = generalinfo.Icon;
            
            // The override is set before m_slotList.Set so that every slot instance it creates
            // receives both the slot and the shared selection list.
            m_slotList.SetSetupOverride((instance, slot) => {
                instance.Setup((slot, Data.selection));
                instance.SetDroppable((Entity employee) =>
                {
                    // A drop is accepted, and the employee assigned to the slot, only when the
                    // entity carries EmployeeTagComponent; any other entity is rejected with
                    // false.
                    if (ECS.Has<EmployeeTagComponent>(employee))
                    {
                        slot.AssignEmployee(employee);
                        return true;
                    }

                    return false;
                });
            });
            
            m_slotList.Set(slots);
            
            RefreshState(instant);
            
            m_buildingView.Setup(Data.building, process, instant);
        }

        private void OnSelectSlot(int index, bool instant)
        {
            RefreshState(instant);
        }

        private void RefreshState(bool instant)
        {
            // When nothing is selected, the null-conditional result is not equal to the building,
            // so the widget shows as unselected.
            m_dispatcher.Dispatch(UIEvent.Selected, 
                Data.selection.Selected?.Building == Data.building,
                instant);
        }
    }
}
