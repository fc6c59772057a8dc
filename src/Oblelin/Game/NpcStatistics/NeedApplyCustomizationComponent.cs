using Unity.Entities;

namespace Oblelin.Game.NpcStatistics
{
    /// <summary>
    /// Marks a spawned character whose customization still has to be applied to its instance.
    /// </summary>
    public struct NeedApplyCustomizationComponent : IComponentData
    {
    }
}
