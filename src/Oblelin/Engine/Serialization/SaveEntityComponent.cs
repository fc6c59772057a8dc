using Unity.Entities;

namespace Oblelin.Engine.Serialization
{
    /// <summary>
    /// Marks an entity that is written to the save.
    /// </summary>
    public struct SaveEntityComponent : IComponentData
    {
    }
}
