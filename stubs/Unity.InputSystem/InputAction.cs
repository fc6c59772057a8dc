// Stand-in for UnityEngine.InputSystem.InputAction: enable/disable, started/performed/canceled callbacks and ReadValue; its value comes from
// its bound virtual controls or from SetValue, never from a device.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Nothing here runs on its own: phases change only when ProcessValue runs for a control change
    /// or SetValue, and a hold completes only when UpdateHold is called, while Unity's InputAction
    /// is driven by the input system's state and its timeouts.
    /// </summary>
    public sealed class InputAction
    {
        /// <summary>
        /// Unity's context also offers time, startTime, duration and ReadValueAsObject, which this
        /// one lacks.
        /// </summary>
        public struct CallbackContext
        {
            private readonly object m_Value;

            internal CallbackContext(InputAction action, InputActionPhase phase, InputControl control, IInputInteraction interaction, object value)
            {
                this.action = action;
                this.phase = phase;
                this.control = control;
                this.interaction = interaction;
                m_Value = value;
            }

            public InputAction action { get; }

            public InputActionPhase phase { get; }

            public InputControl control { get; }

            public IInputInteraction interaction { get; }

            public bool started => phase == InputActionPhase.Started;

            public bool performed => phase == InputActionPhase.Performed;

            public bool canceled => phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return m_Value is TValue value ? value : default;
            }

            public bool ReadValueAsButton()
            {
                return InputSystem.Magnitude(m_Value) >= InputSystem.k_PressPoint;
            }
        }

        internal InputActionMap m_ActionMap;
        internal readonly List<int> m_BindingIndices = new List<int>();
        internal readonly List<KeyValuePair<InputControl, int>> m_BoundControls = new List<KeyValuePair<InputControl, int>>();
        private InputActionPhase m_Phase = InputActionPhase.Disabled;
        private object m_Value;
        private InputControl m_ActiveControl;
        private IInputInteraction m_Interaction;
        private float m_HoldStartTime;
        private int m_PerformedUpdate = -1;
        private readonly string m_Interactions;
        private readonly string m_Processors;

        internal InputAction(string name, InputActionType type, Guid id, string interactions, string processors)
        {
            this.name = name;
            this.type = type;
            this.id = id;
            m_Interactions = interactions;
            m_Processors = processors;
        }

        public event Action<CallbackContext> started;

        public event Action<CallbackContext> performed;

        public event Action<CallbackContext> canceled;

        public string name { get; }

        public InputActionType type { get; }

        public Guid id { get; }

        public InputActionMap actionMap => m_ActionMap;

        public bool enabled => m_Phase != InputActionPhase.Disabled;

        public InputActionPhase phase => m_Phase;

        public bool triggered => m_PerformedUpdate == InputSystem.s_UpdateCount;

        public ReadOnlyArray<InputBinding> bindings
        {
            get
            {
                var result = new InputBinding[m_BindingIndices.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = m_ActionMap.m_Bindings[m_BindingIndices[i]];
                }
                return new ReadOnlyArray<InputBinding>(result);
            }
        }

        public ReadOnlyArray<InputControl> controls
        {
            get
            {
                ResolveControls();
                var result = new List<InputControl>();
                foreach (KeyValuePair<InputControl, int> bound in m_BoundControls)
                {
                    if (!result.Contains(bound.Key))
                    {
                        result.Add(bound.Key);
                    }
                }
                return new ReadOnlyArray<InputControl>(result.ToArray());
            }
        }

        public void Enable()
        {
            if (enabled)
            {
                return;
            }
            ResolveControls();
            m_Phase = InputActionPhase.Waiting;
            InputSystem.s_EnabledActions.Add(this);
            InputSystem.NotifyActionChange(this, InputActionChange.ActionEnabled);
        }

        public void Disable()
        {
            if (!enabled)
            {
                return;
            }
            if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
            {
                Raise(InputActionPhase.Canceled);
            }
            m_Phase = InputActionPhase.Disabled;
            m_Value = null;
            m_ActiveControl = null;
            InputSystem.s_EnabledActions.Remove(this);
            InputSystem.NotifyActionChange(this, InputActionChange.ActionDisabled);
        }

        /// <summary>
        /// A value of another type gives default here, as in the context's ReadValue, while Unity
        /// throws InvalidOperationException when TValue does not match the control's value type.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            return m_Value is TValue value ? value : default;
        }

        /// <summary>
        /// Unity's InputAction has no SetValue; here it feeds a value through the same phase logic
        /// as a control change, with no active control and the first interactions string found on
        /// the action or its bindings.
        /// </summary>
        public void SetValue<TValue>(TValue value) where TValue : struct
        {
            string actionInteractions = m_Interactions;
            for (int i = 0; i < m_BindingIndices.Count && string.IsNullOrEmpty(actionInteractions); i++)
            {
                actionInteractions = m_ActionMap.m_Bindings[m_BindingIndices[i]].interactions;
            }
            ProcessValue(value, null, InputSystem.CreateInteraction(actionInteractions));
        }

        public override string ToString()
        {
            return m_ActionMap != null ? m_ActionMap.name + "/" + name : name;
        }

        internal void ResolveControls()
        {
            m_BoundControls.Clear();
            var found = new List<InputControl>();
            for (int i = 0; i < m_BindingIndices.Count; i++)
            {
                InputBinding binding = m_ActionMap.m_Bindings[m_BindingIndices[i]];
                if (binding.isComposite)
                {
                    continue;
                }
                found.Clear();
                InputSystem.FindControls(binding.effectivePath, found);
                foreach (InputControl control in found)
                {
                    m_BoundControls.Add(new KeyValuePair<InputControl, int>(control, i));
                }
            }
        }

        internal void OnControlChanged(InputControl control)
        {
            foreach (KeyValuePair<InputControl, int> bound in m_BoundControls)
            {
                if (bound.Key != control)
                {
                    continue;
                }
                int mapIndex = m_BindingIndices[bound.Value];
                InputBinding binding = m_ActionMap.m_Bindings[mapIndex];
                object value;
                string bindingInteractions = binding.interactions;
                if (binding.isPartOfComposite)
                {
                    int head = mapIndex;
                    while (head > 0 && !m_ActionMap.m_Bindings[head].isComposite)
                    {
                        head--;
                    }
                    value = InputComposites.Evaluate(m_ActionMap, head, this);
                    bindingInteractions = m_ActionMap.m_Bindings[head].interactions;
                }
                else
                {
                    value = InputSystem.ApplyProcessors(binding.processors, control.ReadValueAsObject(), control);
                }
                value = InputSystem.ApplyProcessors(m_Processors, value, control);
                IInputInteraction interaction = InputSystem.CreateInteraction(string.IsNullOrEmpty(bindingInteractions) ? m_Interactions : bindingInteractions);
                ProcessValue(value, control, interaction);
                return;
            }
        }

        internal void ProcessValue(object value, InputControl control, IInputInteraction interaction)
        {
            if (!enabled)
            {
                return;
            }
            m_Value = value;
            m_ActiveControl = control;
            float magnitude = InputSystem.Magnitude(value);
            bool waiting = m_Phase == InputActionPhase.Waiting;
            // Only HoldInteraction changes the phases here and any other interaction falls through
            // to the action type, while Unity's Tap, SlowTap, MultiTap and Press interactions
            // drive the phases themselves.
            if (interaction is HoldInteraction || m_Interaction is HoldInteraction)
            {
                if (magnitude >= InputSystem.k_PressPoint && waiting)
                {
                    m_Interaction = interaction;
                    m_HoldStartTime = InputSystem.currentTime;
                    Raise(InputActionPhase.Started);
                }
                else if (magnitude < InputSystem.k_PressPoint && !waiting)
                {
                    Raise(InputActionPhase.Canceled);
                }
                return;
            }
            m_Interaction = interaction;
            switch (type)
            {
                case InputActionType.PassThrough:
                    Raise(InputActionPhase.Performed);
                    break;
                case InputActionType.Button:
                    if (magnitude >= InputSystem.k_PressPoint && waiting)
                    {
                        Raise(InputActionPhase.Started);
                        Raise(InputActionPhase.Performed);
                    }
                    else if (magnitude < InputSystem.k_PressPoint && !waiting)
                    {
                        Raise(InputActionPhase.Canceled);
                    }
                    break;
                default:
                    if (magnitude > 0f)
                    {
                        if (waiting)
                        {
                            Raise(InputActionPhase.Started);
                        }
                        Raise(InputActionPhase.Performed);
                    }
                    else if (!waiting)
                    {
                        Raise(InputActionPhase.Canceled);
                    }
                    break;
            }
        }

        internal void UpdateHold()
        {
            if (m_Phase == InputActionPhase.Started && m_Interaction is HoldInteraction hold
                && InputSystem.currentTime - m_HoldStartTime >= hold.durationOrDefault)
            {
                Raise(InputActionPhase.Performed);
            }
        }

        private void Raise(InputActionPhase raised)
        {
            var context = new CallbackContext(this, raised, m_ActiveControl, m_Interaction, m_Value);
            InputActionChange change;
            Action<CallbackContext> handlers;
            switch (raised)
            {
                case InputActionPhase.Started:
                    m_Phase = InputActionPhase.Started;
                    change = InputActionChange.ActionStarted;
                    handlers = started;
                    break;
                case InputActionPhase.Performed:
                    m_Phase = type == InputActionType.PassThrough ? InputActionPhase.Waiting : InputActionPhase.Performed;
                    m_PerformedUpdate = InputSystem.eventUpdate;
                    change = InputActionChange.ActionPerformed;
                    handlers = performed;
                    break;
                default:
                    m_Phase = InputActionPhase.Waiting;
                    m_Value = null;
                    m_Interaction = null;
                    change = InputActionChange.ActionCanceled;
                    handlers = canceled;
                    break;
            }
            if (handlers != null)
            {
                foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler(context);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            InputSystem.NotifyActionChange(this, change);
        }
    }
}
