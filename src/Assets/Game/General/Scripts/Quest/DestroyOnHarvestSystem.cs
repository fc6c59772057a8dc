using Oblelin.Game.ResourceNodes;
using Unity.Entities;

namespace Assets.Game.General.Scripts.Quest {

    internal partial class DestroyOnHarvestSystem {

        /// <summary>
        /// A node counts as harvested once it is no longer harvestable: destroyed (only the
        /// system-state component is left) or turned into a stump.
        /// </summary>
        protected override void OnUpdate() {
            Entities
                .WithNone<HarvestableComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, DestroyOnHarvestComponent destroyOnHarvestComponent) => {
                    DestroyHarvested(entity, destroyOnHarvestComponent);
                }).Run();
        }
    }
}
