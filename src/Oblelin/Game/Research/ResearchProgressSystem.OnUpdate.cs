using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;

namespace Oblelin.Game.Research
{
    public partial class ResearchProgressSystem
    {
        /// <summary>
        /// Checks every research in progress in a lab; the ones that reached their required points
        /// are finished, which changes their components.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, ConfigComponent config, in ResearchProgressComponent researchProgress, in ResearchFacilityComponent parent) =>
                {
                    OnUpdate(entity, config, researchProgress, parent);
                }).Run();
        }
    }
}
