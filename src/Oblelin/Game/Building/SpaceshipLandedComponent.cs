using Unity.Entities;

namespace Oblelin.Game.Building;

public struct SpaceshipLandedComponent : IComponentData
{
    public Entity Spaceship;
}
