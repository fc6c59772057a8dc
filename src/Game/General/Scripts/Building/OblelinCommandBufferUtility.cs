using Unity.Entities;

namespace Game.General.Scripts.Building
{
    /// <summary>
    /// Command buffers of the system's world, played back by the matching buffer system.
    /// </summary>
    public static class OblelinCommandBufferUtility
    {
        public static EntityCommandBuffer GetBeginSimEcb(SystemBase system)
        {
            return system.World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>().CreateCommandBuffer();
        }
    }
}
