using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    /// <summary>
    /// Marks an employee that has no job slot.
    /// </summary>
    public struct JobNeedComponent : IComponentData
    {
    }
}
