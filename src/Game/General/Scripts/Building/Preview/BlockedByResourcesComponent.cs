using Unity.Entities;

namespace Game.General.Scripts.Building.Preview
{
    /// <summary>
    /// Marks a building preview that overlaps a resource node which blocks buildings.
    /// </summary>
    public struct BlockedByResourcesComponent : IComponentData
    {
    }
}
