// Stand-in for UnityEngine.Input, the legacy input manager: reads the Input System's virtual mouse; it has no axes, so every axis reads 0.
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => Mouse.current.position.ReadValue();

        public static float GetAxis(string axisName) => 0f;

        public static bool GetMouseButtonDown(int button)
        {
            Mouse mouse = Mouse.current;
            return button == 0 ? mouse.leftButton.wasPressedThisFrame : button == 1 && mouse.rightButton.wasPressedThisFrame;
        }
    }
}
