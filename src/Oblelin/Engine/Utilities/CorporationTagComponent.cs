using Unity.Entities;

namespace Oblelin.Engine.Utilities
{
    /// <summary>
    /// Marks a corporation entity.
    /// </summary>
    public struct CorporationTagComponent : IComponentData
    {
    }
}
