using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Building;

/// <summary>
/// Payload of BuildingEvents.ON_CONSTRUCTED: where a building was placed, its config, entity and
/// origin.
/// </summary>
public struct BuildingConstructData
{
    public float3 Position;
    public quaternion Rotation;
    public BuildingConfig BuildingConfig;
    public Entity BuildingEntity;
    public BuildingInitSource InitSource;
}
