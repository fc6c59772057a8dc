using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    /// <summary>
    /// Leaves the character out of MoveVisitorsToEntryTilesSystem.
    /// </summary>
    public struct DoNotMoveToEntryTilesComponent : IComponentData
    {
    }
}
