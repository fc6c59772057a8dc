/*
 * Drone facing modes relative to the player or the target.
 */
namespace Game.Drone
{
    public enum DroneRotateAction
    {
        RotateWithPlayer,
        FacePlayer,
        FaceTarget
    }
}
