/*
 * Keeps one selected OblelinToggle among the toggles found as direct children of this object and
 * of extra parent transforms. RefreshChildren registers new children that carry a toggle,
 * unregisters toggles that are gone or inactive, and passes the list to the views. It runs on
 * enable, on child changes here, and when an extra parent's notifier reports a change. Registered
 * toggles report state changes to OnStateChanged, which moves the selection and turns the old
 * toggle off. A validator can refuse to switch off the selected toggle. Select, Next, Previous and
 * Deselect work by setting a toggle's value and rely on the resulting state change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [DefaultExecutionOrder(1)]
    public class OblelinToggleGroup : MonoBehaviour, ILayoutGroup
    {
        /// <summary>
        /// Lets the selected toggle be switched off through validation, and lets Deselect run
        /// without force.
        /// </summary>
        [SerializeField]
        private bool m_allowSwitchOff;
        /// <summary>
        /// Switched back on when the selected toggle is unregistered. ChangeDefault only accepts a
        /// toggle that is already registered.
        /// </summary>
        [SerializeField]
        private OblelinToggle m_default;

        [SerializeField]
        private Transform[] m_additionalParents;

        /// <summary>
        /// Each notifier's OnChildrenChanged triggers a refresh while the group is enabled.
        /// </summary>
        [SerializeField]
        private TransformNotifier[] m_additionalParentNotifiArray;

        [SerializeField]
        private SelectionView.ViewList m_views;

        [NonSerialized]
        private SelectionList<OblelinToggle> m_runtimeToggles = new SelectionList<OblelinToggle>();

        /// <summary>
        /// Transforms seen in the last refresh. TryAddToggle skips these, so a toggle is registered
        /// only once.
        /// </summary>
        private HashSet<Transform> m_children = new HashSet<Transform>();

        public OblelinToggle Selected => m_runtimeToggles.Selected;
        public OblelinToggle Default => m_default;
        public int SelectedIndex => m_runtimeToggles.SelectedIndex;

        public event Action OnDeselect;
        public event Action OnSelected;
        public event Action<OblelinToggle> OnSelectedToggleChanged;
        public event Action<int> OnSelect;

        /// <summary>
        /// A toggle that is not registered is ignored without any message.
        /// </summary>
        public void ChangeDefault(OblelinToggle toggle)
        {
            for (int i = 0; i < m_runtimeToggles.Count; i++)
            {
                if (toggle == m_runtimeToggles[i])
                {
                    m_default = toggle;
                    return;
                }
            }
        }

        private void OnEnable()
        {
            RefreshChildren();
            for (int i = 0; i < m_additionalParentNotifiArray.Length; i++)
            {
                m_additionalParentNotifiArray[i].OnChildrenChanged += OnAdditionalParentGotChanged;
            }

            m_views.Setup(m_runtimeToggles);
        }

        private void OnDisable()
        {
            // Walks backwards because UnRegister removes from the same list.
            for (int i = m_runtimeToggles.Count - 1; i >= 0; i--)
            {
                UnRegister(m_runtimeToggles[i]);
            }
            // Clearing the seen set lets the next enable register every child again.
            m_children.Clear();
            
            for (int i = 0; i < m_additionalParentNotifiArray.Length; i++)
            {
                m_additionalParentNotifiArray[i].OnChildrenChanged -= OnAdditionalParentGotChanged;
            }
        }

        private void OnAdditionalParentGotChanged()
        {
            RefreshChildren();
        }

        private void OnTransformChildrenChanged()
        {
            RefreshChildren();
        }

        private void TryAddToggle(Transform target)
        {
            // Transforms without an OblelinToggle are ignored here, but the caller still records
            // them as seen.
            if (!m_children.Contains(target))
            {
                OblelinToggle toggle = target.GetComponent<OblelinToggle>();
                if (toggle != null)
                {
                    Register(toggle);

                    if (Selected == null && toggle.IsOn)
                    {
                        m_runtimeToggles.Select(toggle);
                        OnSelected?.Invoke();
                        OnSelectedToggleChanged?.Invoke(Selected);
                    }
                }
            }
        }

        public void RefreshChildren()
        {
            HashSet<Transform> controllers = new HashSet<Transform>();

            foreach (Transform child in transform)
            {
                TryAddToggle(child);
                controllers.Add(child);
            }

            foreach (Transform additionalParent in m_additionalParents)
            {
                foreach (Transform child in additionalParent)
                {
                    TryAddToggle(child);
                    controllers.Add(child);
                }
            }

            // After a removal, i is decremented so the entry that shifts into slot i is checked
            // too.
            for (int i = 0; i < m_runtimeToggles.Count; i++)
            {
                OblelinToggle toggle = m_runtimeToggles[i];
                if (!toggle.gameObject.activeInHierarchy || !controllers.Contains(toggle.transform))
                {
                    UnRegister(toggle);
                    // An inactive toggle's transform is dropped from the seen set, so a later
                    // refresh will consider it again.
                    controllers.Remove(toggle.transform);
                    i--;
                }
            }

            // The new set replaces the old one, so children that are gone are forgotten.
            m_children = controllers;

            m_views.Setup(m_runtimeToggles);
        }

        public void Register(OblelinToggle target)
        {
            m_runtimeToggles.Add(target);
            target.OnStateChanged.AddListener(OnStateChanged);
            target.AddValidator(ValidateToggleValueChange);

            // If a toggle is already selected, a newly registered toggle that is on gets switched
            // off, so only one stays on.
            if (target.IsOn)
            {
                if (m_runtimeToggles.Selected == null)
                {
                    m_runtimeToggles.Select(target, true);
                }
                else
                {
                    target.SetValueWithNotify(false, true, true);
                }
            }
        }

        public void UnRegister(OblelinToggle target)
        {
            m_runtimeToggles.Remove(target);
            target.OnStateChanged.RemoveListener(OnStateChanged);

            // Losing the selected toggle clears the selection and switches the default toggle on,
            // unless it is already on.
            if (Selected == target)
            {
                m_runtimeToggles.Deselect(true);
                if (m_default != null && !m_default.IsOn)
                {
                    m_default.SetValueWithNotify(true, false);
                }
            }
            target.RemoveValidator(ValidateToggleValueChange);
            target.ClearRuntimeCallback();
            // The toggle is switched off only after it has been removed and its validator and
            // callbacks are cleared.
            target.SetValueWithNotify(false, false);
        }

        /// <summary>
        /// Other toggles are always accepted. For the selected one: switching off passes only when
        /// allowed, and switching on passes only if it is currently off. For example, the selected
        /// toggle asked to go off with switch-off disallowed returns false.
        /// </summary>
        private bool ValidateToggleValueChange(OblelinToggle toggle, bool value)
        {
            if (toggle == Selected)
            {
                if (!value && m_allowSwitchOff)
                {
                    return true;
                }
                else if (value && !toggle.IsOn)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        private void OnStateChanged(OblelinToggle toggle, bool on)
        {
            // The selection and its events change before the old toggle is turned off. At that
            // point Selected already points to the new toggle, so the old toggle's off state does
            // not match the deselect branch and raises no OnDeselect.
            if (on && m_runtimeToggles.Selected != toggle)
            {
                var oldToggle = m_runtimeToggles.Selected;
                m_runtimeToggles.Select(toggle);
                OnSelect?.Invoke(m_runtimeToggles.IndexOf(toggle));
                OnSelected?.Invoke();
                OnSelectedToggleChanged?.Invoke(toggle);
                if (oldToggle != null)
                {
                    oldToggle.SetValueWithNotify(false, false);
                }
            }
            else if (!on && m_runtimeToggles.Selected == toggle)
            {
                m_runtimeToggles.Deselect();
                OnDeselect?.Invoke();
            }
        }


        public void Deselect(bool force = false)
        {
            if (!m_allowSwitchOff && !force)
            {
                // Without force, this throws whenever switch-off is disallowed. Force is passed on
                // as the third argument.
                throw new Exception("Cannot deselect toggle if switching off is not allowed");
            }

            Selected?.SetValueWithNotify(false, false, force);
        }
        public void Select(OblelinToggle selected)
        {
            // Null or unregistered toggles are ignored.
            if (m_runtimeToggles.Contains(selected) && selected != null)
            {
                selected.SetValueWithNotify(true, false);
            }
        }
        public void Select(int index)
        {
            // Out-of-range indices are ignored.
            if (index >= 0 && index < m_runtimeToggles.Count)
            {
                m_runtimeToggles[index].SetValueWithNotify(true, false);
            }
        }
        public void Next()
        {
            // With nothing selected, the index is -1 and nothing happens.
            int index = m_runtimeToggles.FindIndex(t => t == Selected);
            if (index >= 0)
            {
                // Wraps around: with 3 toggles and index 2 selected, the next is 0.
                index = (index + 1) % m_runtimeToggles.Count;
                m_runtimeToggles[index].SetValueWithNotify(true, false);
            }
        }
        public void Previous()
        {
            int index = m_runtimeToggles.FindIndex(t => t == Selected);
            if (index >= 0)
            {
                index--;
                if (index < 0)
                {
                    // Wraps around: with 3 toggles and index 0 selected, the previous is 2.
                    index += m_runtimeToggles.Count;
                }
                m_runtimeToggles[index].SetValueWithNotify(true, false);
            }
        }

        [Serializable]
        public class ToggleSelectChangedEvent : UnityEvent<OblelinToggle> {

        }

        #region ILayoutGroup Implementation

        public void SetLayoutHorizontal()
        {
            // The views are refreshed during layout passes only in play mode.
            if (Application.isPlaying)
            {
                m_views.Setup(m_runtimeToggles);
            }
        }

        public void SetLayoutVertical()
        {
            if (Application.isPlaying)
            {
                m_views.Setup(m_runtimeToggles);
            }
        }
        #endregion
    }
}
