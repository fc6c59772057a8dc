/*
 * Buffer element pairing a float value with a provider entity.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct QualityProviderBufferElement : IBufferElementData
{
    public float Value;
    public Entity Provider;
}
