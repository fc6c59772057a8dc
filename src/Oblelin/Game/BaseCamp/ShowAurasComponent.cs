/*
 * Field-less ECS tag; code can only test whether an entity has it.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ShowAurasComponent : IComponentData
{
}
