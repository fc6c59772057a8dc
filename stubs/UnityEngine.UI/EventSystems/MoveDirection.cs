// Stand-in for UnityEngine.EventSystems.MoveDirection: the direction of a navigation move.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }
}
