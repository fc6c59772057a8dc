/*
 * Component referencing a single building entity.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct FoundationChangeBuildingComponent : IComponentData
{
    public Entity Building;
}
