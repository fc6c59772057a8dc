using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks an entity whose object is being spawned.
    /// </summary>
    public struct SpawningComponent : IComponentData
    {
    }
}
