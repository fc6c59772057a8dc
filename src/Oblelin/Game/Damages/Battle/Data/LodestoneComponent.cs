using Unity.Entities;

namespace Oblelin.Game.Damages.Battle.Data
{
    /// <summary>
    /// Marks a lodestone resource node.
    /// </summary>
    public struct LodestoneComponent : IComponentData
    {
    }
}
