// Stand-in for UnityEngine.InputSystem.InputDevice: a virtual device holding named controls; nothing is read from hardware.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        private readonly Dictionary<string, InputControl> m_ControlsByName = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);
        private readonly string[] m_Layouts;

        internal InputDevice(params string[] layouts)
        {
            m_Layouts = layouts;
            Setup(layouts[0], layouts[0], this);
        }

        internal string layout => m_Layouts[0];

        internal bool HasLayout(string layoutName)
        {
            return Array.FindIndex(m_Layouts, l => string.Equals(l, layoutName, StringComparison.OrdinalIgnoreCase)) >= 0;
        }

        internal TControl AddControl<TControl>(string controlName, string controlDisplayName) where TControl : InputControl, new()
        {
            var control = new TControl();
            control.Setup(controlName, controlDisplayName, this);
            m_ControlsByName[controlName] = control;
            return control;
        }

        internal void AddAlias(string alias, InputControl control)
        {
            m_ControlsByName[alias] = control;
        }

        internal InputControl FindControl(string controlName)
        {
            return m_ControlsByName.TryGetValue(controlName, out InputControl control) ? control : null;
        }

        public override object ReadValueAsObject()
        {
            return null;
        }
    }
}
