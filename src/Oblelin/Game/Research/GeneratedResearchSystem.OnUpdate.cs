using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Unity.Entities;

namespace Oblelin.Game.Research
{
    public partial class GeneratedResearchSystem
    {
        /// <summary>
        /// Like the production counterpart, only active labs with a quality produce.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithAll<BuildingActiveComponent, QualityComponent>()
                .WithoutBurst()
                .ForEach((Entity entity, ref DynamicBuffer<ChangeResearchPointsData> changeResearchBuffer) =>
                {
                    OnUpdate(entity, ref changeResearchBuffer);
                }).Run();
        }
    }
}
