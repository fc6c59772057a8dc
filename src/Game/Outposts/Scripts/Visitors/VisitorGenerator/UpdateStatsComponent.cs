using Unity.Entities;

namespace Game.Outposts.Scripts.Visitors.VisitorGenerator
{
    /// <summary>
    /// Asks for a character's stats to be refreshed; LevelUp also distributes an employee's
    /// attribute points.
    /// </summary>
    public struct UpdateStatsComponent : IComponentData
    {
        public bool LevelUp;
    }
}
