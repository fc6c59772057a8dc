using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Keeps the EcbSingletonEntity singleton holding this frame's shared command buffer, played
    /// back at the end of the simulation, for the systems that record into it.
    /// </summary>
    [AlwaysUpdateSystem]
    [UpdateInGroup(typeof(SimulationSystemGroup), OrderFirst = true)]
    public class EcbSingletonSystem : MainThreadSystemBase
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            if (!TryGetSingletonEntity<EcbSingletonEntity>(out Entity entity))
            {
                entity = EntityManager.CreateEntity(typeof(EcbSingletonEntity));
            }
            EntityManager.SetComponentData(entity, new EcbSingletonEntity { CommandBuffer = ecb });
        }
    }
}
