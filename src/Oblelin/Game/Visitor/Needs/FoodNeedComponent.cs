using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    /// <summary>
    /// Marks a visitor or employee that is hungry.
    /// </summary>
    public struct FoodNeedComponent : IComponentData
    {
    }
}
