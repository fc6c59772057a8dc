/*
 * Three drone states; Normal is 0, the default value.
 */
namespace Game.Drone
{
    public enum DroneState
    {
        Normal,
        Combat,
        Patrol,
    }
}
