/*
 * ECS component holding the config id of a drone's skill.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Game.Drone
{
    public struct DroneSkillComponent : IComponentData
    {
        public ConfigId SkillConfig;
    }
}
