using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    /// <summary>
    /// Marks a base NPC character.
    /// </summary>
    public struct BaseNPCComponent : IComponentData
    {
    }
}
