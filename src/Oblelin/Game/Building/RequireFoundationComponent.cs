/*
 * Config component holding a single boolean Value.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Building;

public struct RequireFoundationComponent : IConfigComponentData
{
    public bool Value;
}
