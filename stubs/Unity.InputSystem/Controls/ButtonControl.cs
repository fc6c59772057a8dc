// Stand-in for UnityEngine.InputSystem.Controls.ButtonControl: a pressable control; presses count for the input update that follows them.
namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        private bool m_Pressed;
        private int m_PressUpdate = -1;
        private int m_ReleaseUpdate = -1;

        public bool isPressed => m_Pressed;

        public bool wasPressedThisFrame => m_PressUpdate == InputSystem.s_UpdateCount;

        public bool wasReleasedThisFrame => m_ReleaseUpdate == InputSystem.s_UpdateCount;

        private protected override void OnValueSet()
        {
            // Every button uses the shared InputSystem.k_PressPoint; Unity's ButtonControl has its
            // own pressPoint setting.
            bool pressed = ReadValue() >= InputSystem.k_PressPoint;
            if (pressed == m_Pressed)
            {
                return;
            }
            m_Pressed = pressed;
            if (pressed)
            {
                m_PressUpdate = InputSystem.eventUpdate;
            }
            else
            {
                m_ReleaseUpdate = InputSystem.eventUpdate;
            }
        }
    }
}
