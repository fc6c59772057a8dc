using Unity.Entities;

namespace Oblelin.Engine.Singletons
{
    /// <summary>
    /// Marks the build state entity while a deconstruction area is being dragged.
    /// </summary>
    public struct DeconstructTileComponent : IComponentData
    {
    }
}
