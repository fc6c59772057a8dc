/*
 * Config component holding a single integer level.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Building;

public struct LevelComponent : IConfigComponentData
{
    public int Level;
}
