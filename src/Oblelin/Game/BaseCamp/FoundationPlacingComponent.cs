/*
 * No data of its own; it marks an entity simply by being there.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct FoundationPlacingComponent : IComponentData
{
}
