using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    /// <summary>
    /// Marks a visitor that does not take a room in the base.
    /// </summary>
    public struct NonresidentComponent : IComponentData
    {
    }
}
