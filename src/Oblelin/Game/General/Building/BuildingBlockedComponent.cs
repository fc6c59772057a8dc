using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// Marks a building preview whose occupied tiles are not free.
    /// </summary>
    public struct BuildingBlockedComponent : IComponentData
    {
    }
}
