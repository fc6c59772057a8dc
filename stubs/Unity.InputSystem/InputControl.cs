// Stand-in for UnityEngine.InputSystem.InputControl and InputControl<TValue>: a named control of a device whose value the host or a test sets.
namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        private string m_Name;
        private string m_DisplayName;
        private InputDevice m_Device;

        public string name => m_Name;

        public string displayName => m_DisplayName;

        public InputDevice device => m_Device;

        public string path => m_Device == this ? "/" + m_Name : m_Device.path + "/" + m_Name;

        internal void Setup(string name, string displayName, InputDevice device)
        {
            m_Name = name;
            m_DisplayName = displayName;
            m_Device = device;
        }

        public abstract object ReadValueAsObject();

        public override string ToString()
        {
            return path;
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        private TValue m_Value;

        public TValue ReadValue()
        {
            return m_Value;
        }

        public override object ReadValueAsObject()
        {
            return m_Value;
        }

        /// <summary>
        /// Unity's controls have no public setter like this and change only through state events.
        /// Here a call updates the value at once and passes the control straight to any started
        /// rebinds and enabled actions.
        /// </summary>
        public void SetValue(TValue value)
        {
            m_Value = value;
            OnValueSet();
            InputSystem.OnControlChanged(this);
        }

        private protected virtual void OnValueSet()
        {
        }
    }
}
