/*
 * Dynamic buffer element wrapping one entity reference.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain;

public struct MapEntityData : IBufferElementData
{
    public Entity Value;
}
