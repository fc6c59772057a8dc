/*
 * Shows an ISelectionList as buttons that a ListView creates from a prefab, and keeps
 * m_selectionButtons index-aligned with the list. Setting data populates the buttons and
 * subscribes to the list's select, add, remove and sort events; releasing data unsubscribes and
 * clears the view. A button click calls the list's Select or Deselect. The list's select event
 * then updates the highlight on every button and raises this widget's OnSelect. Blank placeholder
 * buttons pad the view up to a fill amount and are not tracked with the real buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(ListView))]
    public class OblelinSelectionGroup : DataWidget<ISelectionList>
    {
        [SerializeField]
        private ListView m_listView;
        [SerializeField]
        private OblelinSelectionButton m_buttonPrefab;

        /// <summary>
        /// If the list is shorter than this, placeholder buttons pad the view up to this count. For
        /// example, 2 items and a fill of 5 give 3 blank buttons.
        /// </summary>
        [Tooltip("Minimap amount of item to create")]
        [SerializeField]
        private int m_fillAmount;
        [SerializeField]
        private bool m_allowDeselection;

        /// <summary>
        /// Buttons for real list entries only, in list order, so index i here and in the list refer
        /// to the same entry.
        /// </summary>
        private List<OblelinSelectionButton> m_selectionButtons = new List<OblelinSelectionButton>();

        /// <summary>
        /// When set, it replaces Data.ISetup for filling each new button, and is given the button
        /// and its list index.
        /// </summary>
        private Action<OblelinSelectionButton, int> m_setupOverride;

        public delegate void OnButtonSelected(OblelinSelectionButton button, bool instant);

        public event OnButtonSelected OnSelect;

        public OblelinSelectionButton Prefab => m_buttonPrefab;
        public OblelinSelectionButton this[int index] => m_selectionButtons[index];
        public int Count => m_selectionButtons.Count;

        /// <summary>
        /// Null when there is no data, nothing is selected, or the selected index is past the
        /// buttons created so far.
        /// </summary>
        public OblelinSelectionButton Selected => Data == null || !Data.HasSelected || m_selectionButtons.Count <= Data.SelectedIndex ? null : m_selectionButtons[Data.SelectedIndex];

        public override bool HasData => base.HasData && Count > 0;

        protected override void OnDataSet(ISelectionList list)
        {
            // Buttons exist before any list event is subscribed to.
            Populate();
            list.OnSelect += OnSelectElement;
            list.OnAdded += OnAdded;
            list.OnRemoved += OnRemoved;
            list.OnSort += OnSort;
        }

        protected override void OnDataRelease(ISelectionList list)
        {
            list.OnSelect -= OnSelectElement;
            list.OnAdded -= OnAdded;
            list.OnRemoved -= OnRemoved;
            list.OnSort -= OnSort;

            m_listView.Clear();
            m_selectionButtons.Clear();
        }
        public void SetSetupOverride(Action<OblelinSelectionButton, int> setupOverride)
        {
            m_setupOverride = setupOverride;
        }

        private void OnAdded(int index)
        {
            // The new button is inserted at the list index, so later buttons shift up by one, the
            // same as in the list.
            AddButtonForIndex(index);
            DispatchDataChanged(false, AnimationFactory.None);
        }

        private void OnRemoved(int index)
        {
            m_listView.Remove(m_selectionButtons[index], false);
            m_selectionButtons.RemoveAt(index);
            DispatchDataChanged(false, AnimationFactory.None);
        }

        /// <summary>
        /// The index must name a real button, because it is used to pick the button passed to
        /// OnSelect.
        /// </summary>
        private void OnSelectElement(int index, bool instant)
        {
            for(int i = 0; i < m_selectionButtons.Count; i++)
            {
                m_selectionButtons[i].SetSelected(i == index, instant);
            }
            OnSelect?.Invoke(m_selectionButtons[index], instant);
        }

        private void OnSort()
        {
            // A sort can reorder every entry, so all buttons are rebuilt rather than moved.
            Populate();
        }

        private void Populate()
        {
            // Clearing the ListView also removes old placeholders, so each pass starts empty.
            m_listView.Clear();
            m_selectionButtons.Clear();
            for (int i = 0; i < Data.Count; i++)
            {
                AddButtonForIndex(i);
            }
            for(int i = Data.Count; i < m_fillAmount; i++)
            {
                var instance = m_listView.Add(m_buttonPrefab);
                instance.IClear();
                // Placeholders keep no click listeners, so clicking them selects nothing.
                instance.OnClick.RemoveAllListeners();
            }

            // Layout is rebuilt immediately, so button positions are current when OnSelect is
            // raised below.
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);

            if (Data.HasSelected)
            {
                OnSelect?.Invoke(m_selectionButtons[Data.SelectedIndex], true);
            }
        }

        private void AddButtonForIndex(int index)
        {
            var instance = m_listView.Add(m_buttonPrefab);
            if(m_setupOverride != null)
            {
                m_setupOverride.Invoke(instance, index);
            }
            else
            {
                Data.ISetup(instance, index);
            }
            // The button's state is set here without the instant flag. Later changes come through
            // OnSelectElement.
            instance.SetSelected(Data.SelectedIndex == index);

            instance.OnClick.AddListener(() =>
            {
                // The index is looked up at click time rather than captured, because inserts and
                // removals shift buttons after they are created.
                int currentIndex = m_selectionButtons.IndexOf(instance);
                // Clicking the selected button deselects it only when m_allowDeselection is set.
                // Otherwise it reselects the same index.
                if(m_allowDeselection && Data.SelectedIndex == currentIndex)
                {
                    Data.Deselect();
                }
                else
                {
                    Data.Select(currentIndex);
                }
            });
            m_selectionButtons.Insert(index, instance);
        }


        public void SelectPrevious()
        {
            if (HasData)
            {
                if (Data.HasSelected && Data.Count > 0)
                {
                    // Clamps at the first entry instead of wrapping, and does nothing when nothing
                    // is selected.
                    Data.Select(Mathf.Max(0, Data.SelectedIndex - 1));
                }
            }
        }

        public void SelectNext()
        {
            if (HasData)
            {
                if (Data.HasSelected && Data.Count > 0)
                {
                    // Clamps at the last entry; with 4 entries and index 3 selected, it stays at
                    // 3.
                    Data.Select(Mathf.Min(Data.Count - 1, Data.SelectedIndex + 1));
                }
            }
        }
    }
}
