/*
 * Hands every entity that has both research buffers, with writable references to them, to the
 * OnUpdate overload, running on the main thread without Burst.
 */
using Unity.Entities;

namespace Oblelin.Game.Research
{
    public partial class ChangeResearchPointsSystem
    {
        protected override void OnUpdate()
        {
            Entities
                .WithoutBurst()
                .ForEach((Entity entity, ref DynamicBuffer<ChangeResearchPointsData> changeResearchPointsBuffer, ref DynamicBuffer<QueuedResearch> queuedResearchBuffer) =>
                {
                    OnUpdate(entity, ref changeResearchPointsBuffer, ref queuedResearchBuffer);
                }).Run();
        }
    }
}
