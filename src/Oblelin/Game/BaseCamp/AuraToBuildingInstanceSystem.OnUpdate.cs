using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public partial class AuraToBuildingInstanceSystem
    {
        /// <summary>
        /// Links still without an arrow get one once both ends are instantiated; arrows whose link
        /// entity was destroyed are removed.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithNone<AuraArrowInstanceComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, in AuraToBuildingComponent auraToBuildingComponent) =>
                {
                    OnCreateCycleTimeUi(entity, in auraToBuildingComponent);
                }).Run();

            Entities
                .WithNone<AuraToBuildingComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, AuraArrowInstanceComponent showAuraBonus) =>
                {
                    OnDestroyCycleTimeUi(entity, in showAuraBonus);
                }).Run();
        }
    }
}
