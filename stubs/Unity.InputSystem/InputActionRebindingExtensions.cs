// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions: binding overrides, display strings and interactive rebinding
// that completes when the host or a test actuates a virtual control.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public sealed class RebindingOperation : IDisposable
        {
            private readonly List<string> m_ExcludePaths = new List<string>();
            private readonly List<string> m_IncludePaths = new List<string>();
            private readonly List<string> m_CancelPaths = new List<string>();
            private InputAction m_Action;
            private int m_TargetBinding = -1;
            private string m_ExpectedControlType;
            private Action<RebindingOperation> m_OnComplete;
            private Action<RebindingOperation> m_OnCancel;

            private bool m_Started;

            internal RebindingOperation(InputAction action)
            {
                m_Action = action;
            }

            public RebindingOperation WithControlsExcluding(string path)
            {
                m_ExcludePaths.Add(path);
                return this;
            }

            public RebindingOperation WithControlsHavingToMatchPath(string path)
            {
                m_IncludePaths.Add(path);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string binding)
            {
                m_CancelPaths.Add(binding);
                return this;
            }

            /// <summary>
            /// Only the type name "Button" is checked when a control is actuated, and any other
            /// type name filters out nothing. Unity's operation instead rejects controls whose
            /// layout does not match the expected type.
            /// </summary>
            public RebindingOperation WithExpectedControlType(string controlType)
            {
                m_ExpectedControlType = controlType;
                return this;
            }

            public RebindingOperation WithTargetBinding(int bindingIndex)
            {
                m_TargetBinding = bindingIndex;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                m_OnComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                m_OnCancel = callback;
                return this;
            }

            /// <summary>
            /// Unity's Start throws if the action is enabled, but here no such check is made, so a
            /// rebind can start on an enabled action.
            /// </summary>
            public RebindingOperation Start()
            {
                if (!m_Started)
                {
                    m_Started = true;
                    InputSystem.s_Rebinds.Add(this);
                }
                return this;
            }

            public void Cancel()
            {
                if (!m_Started)
                {
                    return;
                }
                m_Started = false;
                InputSystem.s_Rebinds.Remove(this);
                m_OnCancel?.Invoke(this);
            }

            public void Dispose()
            {
                m_Started = false;
                InputSystem.s_Rebinds.Remove(this);
            }

            internal void OnControlChanged(InputControl control)
            {
                if (!m_Started || InputSystem.Magnitude(control.ReadValueAsObject()) < InputSystem.k_PressPoint)
                {
                    return;
                }
                if (m_CancelPaths.Exists(p => InputSystem.MatchesPath(p, control, false)))
                {
                    Cancel();
                    return;
                }
                if (m_ExcludePaths.Exists(p => InputSystem.MatchesPath(p, control, true))
                    || (m_IncludePaths.Count > 0 && !m_IncludePaths.Exists(p => InputSystem.MatchesPath(p, control, true)))
                    || (m_ExpectedControlType == "Button" && !(control is ButtonControl)))
                {
                    return;
                }
                m_Started = false;
                InputSystem.s_Rebinds.Remove(this);
                if (m_Action != null && m_TargetBinding >= 0)
                {
                    m_Action.ApplyBindingOverride(m_TargetBinding, "<" + control.device.layout + ">/" + control.name);
                }
                m_OnComplete?.Invoke(this);
            }
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            var operation = new RebindingOperation(action);
            if (bindingIndex >= 0)
            {
                operation.WithTargetBinding(bindingIndex);
            }
            return operation;
        }

        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            action.actionMap.SetOverride(action.m_BindingIndices[bindingIndex], path);
        }

        public static void RemoveBindingOverride(this InputAction action, int bindingIndex)
        {
            action.actionMap.SetOverride(action.m_BindingIndices[bindingIndex], null);
        }

        /// <summary>
        /// Only bindingOverride.overridePath is applied. Unity's version also copies the override
        /// interactions and processors, which this binding type lacks.
        /// </summary>
        public static void ApplyBindingOverride(this InputActionMap actionMap, int bindingIndex, InputBinding bindingOverride)
        {
            actionMap.SetOverride(bindingIndex, bindingOverride.overridePath);
        }

        public static void RemoveAllBindingOverrides(this InputActionMap actionMap)
        {
            for (int i = 0; i < actionMap.m_Bindings.Count; i++)
            {
                if (actionMap.m_Bindings[i].overridePath != null)
                {
                    actionMap.SetOverride(i, null);
                }
            }
        }

        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = default)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < action.m_BindingIndices.Count; i++)
            {
                if (action.actionMap.m_Bindings[action.m_BindingIndices[i]].isPartOfComposite)
                {
                    continue;
                }
                string text = action.GetBindingDisplayString(i, options);
                if (text.Length == 0)
                {
                    continue;
                }
                if (sb.Length > 0)
                {
                    sb.Append(" | ");
                }
                sb.Append(text);
            }
            return sb.ToString();
        }

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, InputBinding.DisplayStringOptions options = default)
        {
            InputActionMap map = action.actionMap;
            int mapIndex = action.m_BindingIndices[bindingIndex];
            InputBinding binding = map.m_Bindings[mapIndex];
            if (binding.isComposite)
            {
                var parts = new StringBuilder();
                for (int i = mapIndex + 1; i < map.m_Bindings.Count && map.m_Bindings[i].isPartOfComposite; i++)
                {
                    if (parts.Length > 0)
                    {
                        parts.Append('/');
                    }
                    parts.Append(map.m_Bindings[i].ToDisplayString(options));
                }
                return parts.ToString();
            }
            string text = binding.ToDisplayString(options);
            if ((options & InputBinding.DisplayStringOptions.DontIncludeInteractions) == 0 && !string.IsNullOrEmpty(binding.interactions) && text.Length > 0)
            {
                string interaction = binding.interactions.Split('(', ',')[0].Trim();
                text = interaction + " " + text;
            }
            return text;
        }
    }
}
