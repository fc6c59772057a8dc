/*
 * Config component holding an integer default quality value.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct DefaultQualityComponent : IConfigComponentData
{
    public int Value;
}
