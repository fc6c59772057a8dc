using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    /// <summary>
    /// Marks an entity leaving its previous zone.
    /// </summary>
    public struct PrevZoneComponent : IComponentData
    {
    }
}
