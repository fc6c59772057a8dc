/*
 * Keeps at most one OblelinToggle selected by registering ValidateStateChange as a validator on
 * each toggle it holds. When a toggle's state is about to change, the validator either accepts or
 * refuses the change and updates m_selected. A newly turned-on toggle replaces the previous
 * selection, which is switched off. The selected toggle may only be turned off when the group was
 * built to allow an empty selection. Deselect and Reset push toggles off through
 * SetValueWithNotify and leave them registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    public class ToggleGroup
    {
        public int Count=>m_toggles.Count;

        public OblelinToggle this[int index]=>m_toggles[index];

        public OblelinToggle DefaultToggle { get; private set; }
        public OblelinToggle Selected=>m_selected;

        public event Action OnDeselect;
        public event Action OnSelected;
        public event Action<OblelinToggle> OnSelectedToggleChanged;

        private List<OblelinToggle> m_toggles = new List<OblelinToggle>();
        private OblelinToggle m_selected;
        /// <summary>
        /// Whether the selected toggle may be turned off and leave none selected; the parameterless
        /// constructor sets it to false.
        /// </summary>
        private bool m_allowTurnOff;

        public ToggleGroup()
        {
            m_allowTurnOff = false;
        }

        public ToggleGroup(bool allowTurnOff)
        {
            m_allowTurnOff = allowTurnOff;
        }

        /// <summary>
        /// Only acts when turning off is allowed and a toggle is selected; otherwise it does
        /// nothing.
        /// </summary>
        public void Deselect()
        {
            if (m_allowTurnOff&&m_selected!=null)
            {
                m_selected.SetValueWithNotify(false,false,false);
            }
        }

        public void Add(OblelinToggle toggle)
        {
            m_toggles.Add(toggle);
            toggle.AddValidator(ValidateStateChange);
        }

        /// <summary>
        /// Dropping the selected toggle clears the selection without raising any event.
        /// </summary>
        public void Remove(OblelinToggle toggle)
        {
            m_toggles.Remove(toggle);
            toggle.RemoveValidator(ValidateStateChange);
            if (m_selected == toggle)
            {
                m_selected = null;
            }
        }

        /// <summary>
        /// Unhooks the validator from every toggle before dropping them; DefaultToggle is left as
        /// it is.
        /// </summary>
        public void Clear()
        {
            m_selected = null;
            foreach (var toggle in m_toggles)
            {
                toggle.RemoveValidator(ValidateStateChange);
            }
            m_toggles.Clear();
        }

        /// <summary>
        /// m_selected is cleared before each toggle is pushed off; the toggles stay registered.
        /// </summary>
        public void Reset()
        {
            m_selected = null;
            foreach (var widget in m_toggles)
            {
                widget.SetValueWithNotify(false,false,false);
            }
        }

        /// <summary>
        /// Only accepts a toggle that belongs to the group; the group itself does not otherwise
        /// read DefaultToggle.
        /// </summary>
        public void SetAsDefault(OblelinToggle toggle)
        {
            if (m_toggles.Contains(toggle))
            {
                DefaultToggle = toggle;
            }
            else
            {
                Debug.LogError($"toggle {toggle} is not belong to current toggle group");
            }
        }

        /// <summary>
        /// Returns false only when the selected toggle tries to change while turning off is not
        /// allowed. For the selected toggle the requested state is not checked, so any change is
        /// treated as turning off. A request to turn off from a toggle that is not selected is
        /// allowed and changes nothing.
        /// </summary>
        private bool ValidateStateChange(OblelinToggle self, bool state)
        {
            if (m_selected == self)
            {
                if (m_allowTurnOff)
                {
                    m_selected = null;
                    OnDeselect?.Invoke();
                    OnSelectedToggleChanged?.Invoke(m_selected);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (state)
                {
                    // Example: with A selected and B turning on, m_selected becomes B, A is
                    // switched off, and the events report B. m_selected is updated before A is
                    // pushed off, so if that call reaches this validator, A takes the branch for a
                    // toggle that is not selected.
                    var prev = m_selected;
                    m_selected = self;
                    if (prev != null)
                    {
                        prev.SetValueWithNotify(false,false,false);
                    }
                    OnSelected?.Invoke();
                    OnSelectedToggleChanged?.Invoke(m_selected);
                }
                return true;
            }
        }
    }
}
