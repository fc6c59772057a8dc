using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    /// <summary>
    /// Marks a passenger still on its ship, where it counts as having a bed.
    /// </summary>
    public struct VisitorInSpaceshipComponent : IComponentData
    {
    }
}
