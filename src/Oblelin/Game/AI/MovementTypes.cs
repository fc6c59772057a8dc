/*
 * Movement outcome states, and modes for deciding when movement stops.
 */
namespace Oblelin.Game.AI
{
    public enum MovementStatus
    {
        NullStatus,
        Running,
        Success,
        Failure,
        Interrupt
    }

    public enum StopCheckMode
    {
        Any,
        StopDistance,
        Inherit,
        Custom
    }
}
