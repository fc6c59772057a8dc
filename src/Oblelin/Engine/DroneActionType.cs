/*
 * Drone actions: activate, deactivate, or scan the area.
 */
namespace Oblelin.Engine
{
    public enum DroneActionType
    {
        ActivateDrone,
        DeactivateDrone,
        ScanArea
    }
}
