/*
 * Holds an ordered list of elements plus one selected index, where -1 means none, and reports
 * changes through events so a view can mirror it. Selecting goes through the optional CanSelect
 * gate, stores the index, raises OnSelect and then the per-element callback. Update reconciles the
 * list with a new collection and Sort reorders it, both keeping a surviving selected element
 * selected. Setup and ISetup fill a view component from the element at an index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public static class SelectionList
    {
        /// <summary>
        /// Uses EnumTraits&lt;T&gt;.Values as the elements.
        /// </summary>
        public static SelectionList<T> FromEnum<T>(
            SelectionList<T>.OnSelectElement onSelectElement = null,
            bool autoSelectFirst = false)
                where T : unmanaged, Enum
        {
            return new SelectionList<T>(EnumTraits<T>.Values, onSelectElement, autoSelectFirst);
        }
    }
    
    public class SelectionList<TElement> : ISelectionList, IEnumerable<TElement>
    {
        public delegate void OnSelectElement(TElement data, bool instant);
        public delegate void SetupOverride(Component component, TElement data);

        public int SelectedIndex => m_selected;

        /// <summary>
        /// Returns default rather than throwing when nothing is selected or the index is out of
        /// range, as after Clear.
        /// </summary>
        public TElement Selected => m_selected < 0 || m_selected >= m_elements.Count
            ? default
            : m_elements[m_selected];

        public bool HasSelected => m_selected >= 0 && m_selected < m_elements.Count;

        object ISelectionList.Selected => Selected;
        
        public event Action<int, bool> OnSelect;
        public event Action<int> OnAdded;
        public event Action<int> OnRemoved;
        public event Action OnSort;
        
        /// <summary>
        /// Returns whether the selection should be updated. Nothing is selected if this returns false.
        /// </summary>
        public Func<bool> CanSelect { get; set; }

        /// <summary>
        /// -1 means no selection; only Update and Sort re-map it when elements move.
        /// </summary>
        private int m_selected = -1;
        private List<TElement> m_elements;
        private OnSelectElement m_onSelectElement;
        private SetupOverride m_setupOverride;
        /// <summary>
        /// As a static field of a generic class it is shared by every list with the same TElement;
        /// Update clears it before each use.
        /// </summary>
        private static HashSet<TElement> m_compareHashset = new HashSet<TElement>();
        
        public SelectionList() 
        {
            m_elements = new List<TElement>();
            m_onSelectElement = null;
        }

        public SelectionList(IEnumerable<TElement> elements,
            OnSelectElement onSelectElement = null, bool autoSelectFirst = false)
        {
            m_elements = new List<TElement>(elements);
            // Runs before m_onSelectElement is assigned and before any handler can subscribe, so
            // this first selection only sets the index.
            if (autoSelectFirst) {
                SelectFirst(true);
            }
            m_onSelectElement = onSelectElement;
        }
        
        public void SetOnSelect(OnSelectElement onSelectElement)
        {
            m_onSelectElement = onSelectElement;
        }
        
        /// <summary>
        /// Example: [A,B,C] with C at 2, updated with [C,D]. C survives, B's removal drops the
        /// index to 1 and A's to 0, then D is appended, giving [C,D] with C at 0.
        /// </summary>
        public void Update(IEnumerable<TElement> elements, bool instant = false)
        {
            var current = Selected;
            m_compareHashset.Clear();
            m_compareHashset.UnionWith(elements);
            // Deselecting first makes OnSelect report -1 before OnRemoved fires for the selected
            // element.
            if (!m_compareHashset.Contains(current)) {
                Deselect(instant);
            }
            
            // Going backwards keeps the items not yet checked at their indices while removing.
            for (var i = m_elements.Count - 1; i >= 0; --i)
            {
                if (!m_compareHashset.Contains(m_elements[i])) {
                    RemoveAt(i);
                    if (i < m_selected) {
                        --m_selected;
                    }
                }
            }

            foreach (var element in elements)
            {
                // New elements go to the end in incoming order; existing ones keep their
                // positions.
                if (!m_elements.Contains(element)) {
                    Add(element); 
                }
            }
        }

        public void Sort(Comparison<TElement> sortFunc)
        {
            var hasSelected = HasSelected;
            var selected = Selected;
            m_elements.Sort(sortFunc);
            // Handlers run before the index is re-resolved, so during OnSort SelectedIndex still
            // holds the pre-sort position; with duplicates IndexOf then picks the first match.
            OnSort?.Invoke();
            if (hasSelected) {
                m_selected = m_elements.IndexOf(selected);
            }
        }

        public void SetSetupOverride(SetupOverride setupOverride)
        {
            m_setupOverride = setupOverride;
        }

        public void Setup<TComponent>(TComponent component, int index)
            where TComponent : Component
        {
            // Needs the component to implement ISetupable for this element type; otherwise only an
            // error is logged.
            if (component is ISetupable<TElement> setupable) {
                setupable.Setup(m_elements[index]);
            }
            else {
                Debug.LogError("SelectionList: Data type mismatch");
            }
        }

        public void ISetup<TComponent>(TComponent component, int index)
            where TComponent : Component
        {
            // An override from SetSetupOverride replaces the component's ISetup call.
            if (m_setupOverride != null) {
                m_setupOverride(component, m_elements[index]);
            }
            else {
                component.ISetup(m_elements[index]);
            }
        }

        public void Add(TElement element)
        {
            m_elements.Add(element);
            OnAdded?.Invoke(m_elements.Count - 1);
        }

        public void AddRange(IEnumerable<TElement> elements)
        {
            foreach (var element in elements) {
                Add(element);
            }
        }

        public void Insert(int index, TElement element)
        {
            m_elements.Insert(index, element);
            OnAdded?.Invoke(index);
        }

        public void Clear(bool clearCallbacks = false)
        {
            m_elements.Clear();
            // If CanSelect blocks this, m_selected keeps its old value, yet Selected and
            // HasSelected still report none because the list is empty.
            Deselect(true);

            if (clearCallbacks) {
                OnSelect = null;
                OnAdded = null;
                OnRemoved = null;
                OnSort = null;
            }
        }

        public void Remove(TElement element)
        {
            // A missing element gives -1, which reaches OnRemoved and then makes List.RemoveAt
            // throw ArgumentOutOfRangeException.
            RemoveAt(m_elements.IndexOf(element));
        }

        public void RemoveAt(int index)
        {
            // Raised before removal so handlers can still read the element at index.
            OnRemoved?.Invoke(index);
            m_elements.RemoveAt(index);
        }
        
        public bool Contains(TElement element) => m_elements.Contains(element);
        
        public void Select(int index, bool instant = false)
        {
            // A false result ignores the call: the index does not change and no callbacks run.
            if (CanSelect != null && !CanSelect.Invoke()) {
                return;
            }
            // The index is unchecked: the per-element callback reads m_elements[index], so it
            // needs a valid one.
            m_selected = index;
            OnSelect?.Invoke(index, instant);
            m_onSelectElement?.Invoke(m_elements[index], instant);
        }
        
        public void Select(TElement element, bool instant = false)
        {
            var index = m_elements.IndexOf(element);
            Select(index, instant);
        }
        
        public void Select(Predicate<TElement> predicate, bool instant = false)
        {
            var index = m_elements.FindIndex(predicate);
            if (index >= 0) {
                Select(index, instant);
            } 
            else {
                Debug.LogError("Could not find item");
            } 
        }
        
        /// <summary>
        /// Skips CanSelect and the per-element callback but still raises OnSelect.
        /// </summary>
        public void SelectWithoutNotify(int index, bool instant = false)
        {
            m_selected = index;
            OnSelect?.Invoke(index, instant);
        }
        
        public void SelectWithoutNotify(TElement element, bool instant = false)
        {
            var index = m_elements.IndexOf(element);
            SelectWithoutNotify(index, instant);
        }

        public void SelectFirst(bool instant = false)
        {
            if (m_elements.Count > 0) {
                Select(0, instant);
            }
        }
        
        public void SelectNext(bool instant = false)
        {
            // There is no wrap-around; this does nothing at the last element or with no selection.
            if (HasSelected && SelectedIndex < m_elements.Count - 1) {
                Select(SelectedIndex + 1, instant);
            }
        }
        
        public void SelectPrevious(bool instant = false)
        {
            if (HasSelected && SelectedIndex > 0) {
                Select(SelectedIndex - 1, instant);
            }
        }

        public void Deselect(bool instant = false)
        {
            if (CanSelect != null && !CanSelect.Invoke()) {
                return;
            }
            m_selected = -1;
            // The per-element callback is not called on deselect.
            OnSelect?.Invoke(m_selected, instant);
        }
        
        public IEnumerator<TElement> GetEnumerator()
        {
            return m_elements.GetEnumerator();
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public TElement this[int index] => m_elements[index];

        public int Count => m_elements.Count;
    }
}
