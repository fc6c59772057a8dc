using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;

namespace Oblelin.Game.Building
{
    public partial class ConstructionSiteCleanUpSystem
    {
        /// <summary>
        /// Same entities as m_query: sites whose entity lost its asset reference.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithNone<AssetReferenceComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, ConstructionSiteComponent constructionSiteComponent) =>
                {
                    CleanUp(entity, constructionSiteComponent);
                }).Run();
        }
    }
}
