/*
 * For each building preview that is not being relocated, this system checks whether the warehouse
 * holds the preview's total cost and sets the NotEnoughResourcesComponent marker to match. It runs
 * after CalculateTotalCostSystem, so it reads this frame's total.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Storage;
using Game.BaseCamp.BasePlanning.Scripts.BaseRelocate;
using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// A class that implements the <c>CostCheckSystem</c>.
    /// </summary>
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(CalculateTotalCostSystem))]
    public class CostCheckSystem : SystemBase
    {
        /// <summary>
        /// Called when this entity is updated.
        /// </summary>
        protected override void OnUpdate()
        {
            // WithStructuralChanges lets the lambda change entity structure through EntityManager.
            // WithoutBurst is needed because the lambda reaches the managed InventorySystem
            // singleton.
            Entities.WithAll<BuildingPreviewComponent>().WithNone<RelocatingBuildingComponent>().WithoutBurst().WithStructuralChanges().ForEach((Entity entity, TotalCostComponent totalCostComponent) =>
            {
                // The whole cost is checked against warehouse storage only.
                var success = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).Has(totalCostComponent.Value);
                // The flag passed is true exactly when the warehouse lacks the cost.
                EntityManagerHelper.SyncComponent<NotEnoughResourcesComponent>(EntityManager, entity, !success);
            }).Run();
        }
    }
}
