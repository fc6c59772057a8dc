/*
 * Config component holding an integer furniture quality value.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct FurnitureQualityComponent : IConfigComponentData
{
    public int Value;
}
