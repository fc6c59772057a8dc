/*
 * Picks one element of a list by rolling left and right, showing it through a rolling display and
 * its name in a label. Setup wraps the elements in a SelectionList that the attached selection
 * views share. A selection made through that list calls the caller's onSelect and updates the
 * name, and OnSelectionChanged builds a display element for the chosen index. Setup must run
 * before Set or the roll methods, because they all go through the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class RollingSelector : MonoBehaviour
    {
        [SerializeField]
        private SelectionView[] m_selectionViews;
        [SerializeField]
        private RollingDisplay m_display;
        [SerializeField]
        private RectTransform m_displayPrefab;
        [SerializeField]
        private TMP_Text m_selectedName;

        private ISelectionList m_list;
        private int m_current;
        /// <summary>
        /// Builds the display element for an index from m_displayPrefab and the element at that
        /// index of the current list.
        /// </summary>
        private Func<int, IUIElement> m_instanceCreator;

        public void Setup<TElement>(IEnumerable<TElement> list, Action<TElement, bool> onSelect, Func<TElement, string> getName = null, bool autoSelectFirst = true)
        {
            UnBind();
            var lst = new SelectionList<TElement>(list, (TElement selected, bool instant) =>
            {
                onSelect(selected, instant);
                // The label shows the result of getName, or the element's ToString when no getName
                // is given.
                m_selectedName.text = getName != null ? getName(selected) : selected.ToString();
            }, false);
            m_list = lst;
            m_current = 0;
            foreach (var v in m_selectionViews)
            {
                v.Setup(lst);
            }
            m_instanceCreator = (int index) =>
            {
                return new PoolElement<RectTransform, TElement>(m_displayPrefab, lst[index], null);
            };
            Bind();
            // An empty list selects nothing, so m_current stays at 0.
            if (autoSelectFirst && lst.Count > 0)
            {
                Set(0, true);
            }
        }

        private void OnEnable()
        {
            Bind();
        }

        private void OnDisable()
        {
            UnBind();
        }

        private void Bind()
        {
            if (m_list != null)
            {
                // Removed first, so a Setup made while disabled and the OnEnable after it
                // subscribe once.
                m_list.OnSelect -= OnSelectionChanged;
                m_list.OnSelect += OnSelectionChanged;
            }
        }

        private void UnBind()
        {
            if (m_list != null)
            {
                m_list.OnSelect -= OnSelectionChanged;
            }
        }

        /// <summary>
        /// Keeps m_current in step with selections made anywhere, such as in the selection views,
        /// so rolling continues from the chosen index.
        /// </summary>
        private void OnSelectionChanged(int index, bool instant)
        {
            m_current = index;
            m_display.Set<IUIElement>(m_instanceCreator(index));
        }

        public void Set(int index, bool instant = false)
        {
            m_list.Select(index, instant);
        }

        public void Set<TElement>(TElement element, bool instant = false)
        {
            // The cast succeeds only when TElement is the exact element type given to Setup;
            // otherwise an error is logged and nothing is selected.
            var list = m_list as SelectionList<TElement>;
            if (list == null)
            {
                Debug.LogError($"Trying to set element {element}({element.GetType()}) on list of type {m_list.GetType()}.");
                return;
            }
            list.Select(element, instant);
        }

        public void Set<TElement>(Predicate<TElement> predicate, bool instant = false)
        {
            var list = m_list as SelectionList<TElement>;
            if (list == null)
            {
                Debug.LogError($"Trying to set element of type {typeof(TElement)} on list of type {m_list.GetType()}.");
                return;
            }
            list.Select(predicate, instant);
        }

        /// <summary>
        /// Wraps around: with three elements, index 0 rolls left to 2. Rolling needs a non-empty
        /// list.
        /// </summary>
        public void RollLeft()
        {
            m_current--;
            if (m_current < 0)
            {
                m_current = m_list.Count - 1;
            }
            m_display.RollLeft(m_instanceCreator(m_current));
            m_list.Select(m_current, false);
        }

        public void RollRight()
        {
            // With three elements, index 2 rolls right to (2+1)%3 = 0. With an empty list the
            // modulo divides by zero.
            m_current = (m_current + 1) % m_list.Count;
            m_display.RollRight(m_instanceCreator(m_current));
            m_list.Select(m_current, false);
        }
    }
}
