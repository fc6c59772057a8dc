using Unity.Entities;

namespace Oblelin.Engine.Singletons
{
    /// <summary>
    /// Marks the build state entity while deconstruction mode is on.
    /// </summary>
    public struct DeconstructionStateComponent : IComponentData
    {
    }
}
