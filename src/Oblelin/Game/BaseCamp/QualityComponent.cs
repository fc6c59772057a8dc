/*
 * Component holding an integer quality value.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct QualityComponent : IComponentData
{
    public int Value;
}
