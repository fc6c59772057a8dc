/*
 * Empty ECS tag; its presence alone marks the entity.
 */
using Unity.Entities;

namespace Oblelin.Game.Building;

public struct UnRelocatableTagComponent : IComponentData
{
}
