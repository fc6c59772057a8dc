/*
 * Dynamic buffer element wrapping a single ConfigId.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ConfigIdBufferElement : IBufferElementData
{
    public ConfigId Value;
}
