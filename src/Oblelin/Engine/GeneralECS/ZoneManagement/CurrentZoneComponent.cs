using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    /// <summary>
    /// Marks the zone entity of the zone being played.
    /// </summary>
    public struct CurrentZoneComponent : IComponentData
    {
    }
}
