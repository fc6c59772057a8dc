/*
 * Shows one job slot of a building and marks it selected when a shared selection list points at
 * it. Assigning the data subscribes the widget to companion assign and unassign events, to the
 * list's OnSelect and to its own button, and sets up its tooltip. Releasing the data removes the
 * same four subscriptions. Every refresh re-dispatches the Selected state and sets up the job view
 * again from the slot.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.UI;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class AssignJobBuildingSlotUI : DataWidget<(JobSlotReference slot, SelectionList<JobSlotReference> selection)>,
        IUIBuiltinEventProvider
    {
        [SerializeField]
        private OblelinButton m_selectButton;
        
        [SerializeField]
        private JobSlotViewDispatcher m_jobView;
        
        [SerializeField]
        private TooltipElement m_tooltip;

        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.Selected;

        protected override bool IsValid => base.IsValid && Data.slot.IsValid;

        protected override void OnDataSet((JobSlotReference slot, SelectionList<JobSlotReference> selection) data)
        {
            // Assignment and unassignment both change who fills the slot, so both events lead to
            // the same refresh.
            EventBus.AddListener<(BuildingConfig building, Entity company)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnEmployeeStateChanged);
            EventBus.AddListener<(BuildingConfig building, Entity company)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnEmployeeStateChanged);
            data.selection.OnSelect += OnSlotSelected;
            m_selectButton.OnClick.AddListener(OnSelect);
            
            // The binder holds on to this data's slot, so any tooltip object built later shows the
            // slot this widget was given.
            m_tooltip.SetBinder(go =>
            {
                go.ISetup(data.slot);
            });

            // Passing true makes the first state appear at once, with no transition.
            RefreshState(true);
        }
        
        protected override void OnDataRelease((JobSlotReference slot, SelectionList<JobSlotReference> selection) data)
        {
            EventBus.RemoveListener<(BuildingConfig building, Entity company)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnEmployeeStateChanged);
            EventBus.RemoveListener<(BuildingConfig building, Entity company)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnEmployeeStateChanged);
            data.selection.OnSelect -= OnSlotSelected;
            m_selectButton.OnClick.RemoveListener(OnSelect);
        }

        private void OnEmployeeStateChanged((BuildingConfig building, Entity company) evt)
        {
            // The match is on the building config, not on the entity, so slots of every building
            // that shares this config refresh on the event.
            if (Data.slot.BuildingConfig == evt.building)
            {
                RefreshState(true);
            }
        }

        private void OnSelect()
        {
            // This only updates the shared list; the widget's own highlight changes later, when
            // the list's OnSelect reaches OnSlotSelected.
            Data.selection.Select(Data.slot);
        }

        private void OnSlotSelected(int index, bool instant) => RefreshState(instant);

        private void RefreshState(bool instant)
        {
            // The slot counts as selected when the list's selected slot equals this one; every
            // slot widget on the same list does the same test.
            m_dispatcher.Dispatch(UIEvent.Selected, Data.selection.Selected == Data.slot, instant);
            m_jobView.Setup(Data.slot, AnimationFactory.None, instant);
        }
    }
}
