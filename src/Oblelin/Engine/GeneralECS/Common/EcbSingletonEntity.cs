using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Singleton holding a command buffer for systems to record structural changes into.
    /// </summary>
    public struct EcbSingletonEntity : IComponentData
    {
        public EntityCommandBuffer CommandBuffer;
    }
}
