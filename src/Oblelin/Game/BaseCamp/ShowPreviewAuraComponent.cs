/*
 * Empty ECS component that marks an entity by presence alone.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ShowPreviewAuraComponent : IComponentData
{
}
