/*
 * Drone movement modes: follow, communicator, patrol and go-to.
 */
namespace Game.Drone
{
    public enum DroneMovementAction
    {
        Follow,
        Communicator,
        Patrol,
        GoTo
    }
}
