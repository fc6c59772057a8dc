using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    /// <summary>
    /// Marks an entity destroyed when its zone unloads.
    /// </summary>
    public struct DestroyOnZoneUnloadComponent : IComponentData
    {
    }
}
