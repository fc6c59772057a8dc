using Unity.Entities;

namespace Game.CrewExpedition
{
    /// <summary>
    /// Marks an expedition mission entity.
    /// </summary>
    public struct CrewExpeditionTagComponent : IComponentData
    {
    }
}
