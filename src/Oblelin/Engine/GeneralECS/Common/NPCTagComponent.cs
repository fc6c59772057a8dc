using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks an NPC made from an NPCConfig.
    /// </summary>
    public struct NPCTagComponent : IComponentData
    {
    }
}
