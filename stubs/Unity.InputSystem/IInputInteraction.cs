// Stand-in for UnityEngine.InputSystem.IInputInteraction: the pattern of control input that drives an action's phases.
namespace UnityEngine.InputSystem
{
    public interface IInputInteraction
    {
    }
}
