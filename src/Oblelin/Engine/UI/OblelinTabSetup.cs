/*
 * Turns inspector-defined tabs into a selection. On each enable it wraps the tab elements in a new
 * SelectionList, picks the starting tab and passes the list to the selection group. The selection
 * group makes one button per tab, labelled with the tab's localized string. When the selection
 * changes, OnSelect shows the page at the selected index and hides all other pages.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

namespace Oblelin.Engine.UI
{
    [DefaultExecutionOrder(10)]
    [RequireComponent(typeof(OblelinSelectionGroup))]
    public class OblelinTabSetup : MonoBehaviour
    {
        [SerializeField]
        private OblelinSelectionGroup m_selectionGroup;

        [SerializeField]
        private TabElement[] m_tabs;

        [SerializeField]
        private int m_selectedOnEnable;

        private SelectionList<TabElement> m_selection;

        private void OnEnable()
        {
            m_selection = new SelectionList<TabElement>(m_tabs, OnSelect);
            m_selection.SetSetupOverride((component, element) =>
            {
                component.ISetup(element.Label);
            });

            // An index past the end is logged and the first tab is selected instead.
            if(m_selectedOnEnable < m_selection.Count)
            {
                m_selection.Select(m_selectedOnEnable, true);
            }
            else
            {
                Debug.LogError($"Trying to initialize tab {m_selectedOnEnable} of {m_selection.Count} tabs, index out of bound.");
                m_selection.SelectFirst(true);
            }

            // The starting tab is selected before the group receives the list, so the group's
            // buttons begin with that tab highlighted.
            m_selectionGroup.Setup(m_selection);
        }

        private void OnSelect(TabElement element, bool instant)
        {
            // Visibility comes from SelectedIndex, not the element argument; each page is set
            // visible or hidden in the same pass.
            for(int i = 0; i < m_selection.Count; i++)
            {
                m_selection[i].Page.SetVisibility(i == m_selection.SelectedIndex, instant);
            }
        }

        public void Select(int index)
        {
            m_selection.Select(index);
            // The tab's own UnityEvent is invoked only here, after the selection changes.
            // Selection through button clicks goes straight to the list and does not invoke it.
            m_selection[index].OnSelect.Invoke();
        }

        [System.Serializable]
        struct TabElement
        {
            public LocalizedString Label;
            public UIWidget Page;
            public UnityEvent OnSelect;
        }
    }
}
