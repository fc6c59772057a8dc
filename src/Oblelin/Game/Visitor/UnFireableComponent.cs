using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    /// <summary>
    /// Marks an employee that can't be fired.
    /// </summary>
    public struct UnFireableComponent : IComponentData
    {
    }
}
