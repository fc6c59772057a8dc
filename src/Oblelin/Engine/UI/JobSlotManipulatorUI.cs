/*
 * Wires a right-click button to the held job slot: the click listener exists only while a slot is
 * held, and a click unassigns the slot's employee only when one is assigned.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class JobSlotManipulatorUI : DataReceiver<JobSlotReference>
    {
        [SerializeField]
        private OblelinRightClickButton m_unassignButton;

        protected override void OnDataRelease(JobSlotReference data)
        {
            m_unassignButton.OnClick.RemoveListener(OnUnassign);
        }

        protected override void OnDataSet(JobSlotReference data)
        {
            m_unassignButton.OnClick.AddListener(OnUnassign);
        }

        private void OnUnassign()
        {
            if (Data.HasAssignedEmployee)
                Data.UnassignEmployee();
        }
    }
}
