/*
 * Config component holding a size as an int2.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Building;

public struct ObjectSizeComponent : IConfigComponentData
{
    public int2 Value;
}
