using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    /// <summary>
    /// Marks a visitor that was served food since its hunger was last set.
    /// </summary>
    public struct GotFoodComponent : IComponentData
    {
    }
}
