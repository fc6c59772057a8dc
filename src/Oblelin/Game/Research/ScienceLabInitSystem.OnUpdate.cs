using Unity.Entities;

namespace Oblelin.Game.Research
{
    public partial class ScienceLabInitSystem
    {
        /// <summary>
        /// Gives each science lab that lacks them its research queue and the buffer that collects
        /// research point changes; labs loaded with their buffers are left alone.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithAll<ScienceLabComponent>()
                .WithNone<QueuedResearch>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity) =>
                {
                    EntityManager.AddBuffer<QueuedResearch>(entity);
                    EntityManager.AddBuffer<ChangeResearchPointsData>(entity);
                }).Run();
        }
    }
}
