// Stand-in for UnityEngine.InputSystem.Controls.Vector2Control: a two-axis control such as a pointer position.
namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control : InputControl<Vector2>
    {
    }
}
