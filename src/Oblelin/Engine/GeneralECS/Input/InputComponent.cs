using Unity.Entities;

namespace oblelin.engine
{
    /// <summary>
    /// Marks the shared input entity.
    /// </summary>
    public struct InputComponent : IComponentData
    {
    }
}
