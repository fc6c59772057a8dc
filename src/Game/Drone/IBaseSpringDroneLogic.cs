/*
 * Exposes a read-only DroneState; no setter is declared.
 */
namespace Game.Drone
{
    public interface IBaseSpringDroneLogic
    {
        DroneState DroneState { get; }
    }
}
