/*
 * Wraps one toggle that stands for a single housing list filter value. Whenever the toggle turns
 * on, OnFilterSelected is raised with that filter. The toggle listener is added in Awake and
 * removed in OnDestroy.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EmployeeHouseListFilterUI : MonoBehaviour
    {
        [SerializeField]
        private OblelinToggle m_toggle;

        [SerializeField]
        private EmployeeHousingAssignUI.EmployeeHouseListFilter m_filterType;
        public EmployeeHousingAssignUI.EmployeeHouseListFilter FilterType => m_filterType;

        public event Action<EmployeeHousingAssignUI.EmployeeHouseListFilter> OnFilterSelected;
        
        public void ForceSelect()
        {
            // Goes through the notifying setter, so a forced select reaches OnToggleValueChanged
            // just as a click does.
            m_toggle.SetValueWithNotify(true);
        }

        public void ForceDeselect()
        {
            m_toggle.SetValueWithoutNotify(false, false, true);
        }

        private void OnToggleValueChanged(bool nextValue)
        {
            // Turning a toggle off raises nothing; only the newly selected filter is reported.
            if (nextValue)
            {
                OnFilterSelected?.Invoke(m_filterType);
            }
        }

        private void Awake()
        {
            m_toggle.OnValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnDestroy()
        {
            // Clearing the event drops every subscriber, so a destroyed filter no longer holds
            // references to them.
            OnFilterSelected = null;
            m_toggle.OnValueChanged.RemoveListener(OnToggleValueChanged);
        }
    }
}
