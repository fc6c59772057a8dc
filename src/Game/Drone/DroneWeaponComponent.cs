using Oblelin.Engine.Database;
using Unity.Entities;

namespace Game.Drone
{
    /// <summary>
    /// Weapon config assigned to a drone.
    /// </summary>
    public struct DroneWeaponComponent : IComponentData
    {
        public ConfigId WeaponConfig;
    }
}
