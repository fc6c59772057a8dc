using Unity.Entities;

namespace Game.CrewExpedition
{
    /// <summary>
    /// One employee sent on the mission entity that holds this buffer.
    /// </summary>
    public struct CrewExpeditionEmployeeBufferElement : IBufferElementData
    {
        public Entity Employee;
    }
}
