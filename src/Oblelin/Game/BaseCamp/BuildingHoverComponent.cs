/*
 * Component holding one entity in its Current field.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct BuildingHoverComponent : IComponentData
{
    public Entity Current;
}
