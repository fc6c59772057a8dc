using Unity.Entities;

namespace Oblelin.Game.Research
{
    public partial class GeneratedResearchSystem
    {
        protected override void OnUpdate()
        {
            Entities
                .WithAll<ScienceLabComponent>()
                .WithoutBurst()
                .ForEach((Entity entity, ref DynamicBuffer<ChangeResearchPointsData> changeResearchBuffer) =>
                {
                    OnUpdate(entity, ref changeResearchBuffer);
                }).Run();
        }
    }
}
