using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks an entity whose unique id is discarded, so its reference is no longer resolved.
    /// </summary>
    public struct UniqueIdDeadFlagComponent : IComponentData
    {
    }
}
