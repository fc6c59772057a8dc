using Unity.Entities;

namespace Game.General.Building
{
    /// <summary>
    /// Tag that BuildingInitSystem adds once a building has finished its init stage.
    /// </summary>
    public struct BuildingInitializedComponent : IComponentData
    {
    }
}
