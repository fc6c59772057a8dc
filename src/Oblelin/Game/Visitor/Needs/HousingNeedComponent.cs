using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    /// <summary>
    /// Marks a visitor or employee that has no home yet.
    /// </summary>
    public struct HousingNeedComponent : IComponentData
    {
    }
}
