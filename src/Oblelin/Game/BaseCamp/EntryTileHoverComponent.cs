/*
 * Component holding one entity in its Current field.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct EntryTileHoverComponent : IComponentData
{
    public Entity Current;
}
