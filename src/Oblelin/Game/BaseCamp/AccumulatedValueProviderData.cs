/*
 * Dynamic buffer element pairing a provider entity with an integer value.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct AccumulatedValueProviderData : IBufferElementData
{
    public Entity Provider;
    public int Value;
}
