// Stand-in for UnityEngine.InputSystem.InputActionMap: a named set of actions and their bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap : IEnumerable<InputAction>
    {
        internal readonly List<InputAction> m_Actions = new List<InputAction>();
        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        internal InputActionAsset m_Asset;

        /// <summary>
        /// Unlike the Input System, whose InputActionMap has a public constructor taking a name,
        /// this one is internal and also takes the id, so maps can only be created here, by
        /// InputActionAsset.FromJson.
        /// </summary>
        internal InputActionMap(string name, Guid id)
        {
            this.name = name;
            this.id = id;
        }

        public string name { get; }

        public Guid id { get; }

        public InputActionAsset asset => m_Asset;

        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions.ToArray());

        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());

        public bool enabled => m_Actions.Exists(a => a.enabled);

        public void Enable()
        {
            bool wasEnabled = enabled;
            foreach (InputAction action in m_Actions)
            {
                action.Enable();
            }
            if (!wasEnabled && enabled)
            {
                InputSystem.NotifyActionChange(this, InputActionChange.ActionMapEnabled);
            }
        }

        public void Disable()
        {
            bool wasEnabled = enabled;
            foreach (InputAction action in m_Actions)
            {
                action.Disable();
            }
            if (wasEnabled)
            {
                InputSystem.NotifyActionChange(this, InputActionChange.ActionMapDisabled);
            }
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = m_Actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase)
                || (Guid.TryParse(actionNameOrId, out Guid id) && a.id == id));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            }
            return found;
        }

        internal void SetOverride(int bindingIndex, string overridePath)
        {
            InputBinding binding = m_Bindings[bindingIndex];
            binding.overridePath = overridePath;
            m_Bindings[bindingIndex] = binding;
            foreach (InputAction action in m_Actions)
            {
                if (action.m_BindingIndices.Contains(bindingIndex))
                {
                    action.ResolveControls();
                    InputSystem.NotifyActionChange(action, InputActionChange.BoundControlsChanged);
                }
            }
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return m_Actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
