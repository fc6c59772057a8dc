// Stand-in for UnityEngine.InputSystem.Controls.KeyControl: one key of the keyboard.
namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
    }
}
