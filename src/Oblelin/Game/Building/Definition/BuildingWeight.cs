using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Building.Definition;

/// <summary>
/// How likely a character picks this building when choosing where to go.
/// </summary>
public struct BuildingWeight : IConfigComponentData
{
    public int Weight;
}
