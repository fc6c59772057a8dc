using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    /// <summary>
    /// Marks the entity that stands for a zone.
    /// </summary>
    public struct ZoneEntityComponent : IComponentData
    {
    }
}
