/*
 * Empty ECS tag; its presence on an entity is the whole signal.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct RenderEntryTilesComponent : IComponentData
{
}
