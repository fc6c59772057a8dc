/*
 * Position, rotation and building of an exterior module, stored as ECS data.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.General.Building;

public struct ExteriorModuleInitComponent : IComponentData
{
    public float3 Position;
    public quaternion Rotation;
    public Entity BelongToBuilding;
}
