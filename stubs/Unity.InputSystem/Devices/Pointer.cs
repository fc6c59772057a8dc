// Stand-in for UnityEngine.InputSystem.Pointer and Mouse: a virtual mouse whose position and buttons the host or a test sets.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Only position is a property here; Unity's Pointer also has delta, press, pressure and radius
    /// properties.
    /// </summary>
    public class Pointer : InputDevice
    {
        internal Pointer(params string[] layouts) : base(layouts)
        {
            position = AddControl<Vector2Control>("position", "Position");
            AddControl<Vector2Control>("delta", "Delta");
        }

        public Vector2Control position { get; }
    }

    public class Mouse : Pointer
    {
        internal Mouse() : base("Mouse", "Pointer")
        {
            leftButton = AddControl<ButtonControl>("leftButton", "Left Button");
            rightButton = AddControl<ButtonControl>("rightButton", "Right Button");
            AddControl<ButtonControl>("middleButton", "Middle Button");
            AddControl<ButtonControl>("forwardButton", "Forward");
            AddControl<ButtonControl>("backButton", "Back");
            AddControl<Vector2Control>("scroll", "Scroll");
            AddAlias("press", leftButton);
        }

        public static Mouse current => InputSystem.s_Mouse;

        public ButtonControl leftButton { get; }

        public ButtonControl rightButton { get; }
    }
}
