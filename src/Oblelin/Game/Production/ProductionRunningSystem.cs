/*
 * Each update, every production entity tagged as running pulls points from its parent building's
 * deposit into its own progress. The amount is capped at what is still missing for all counted
 * units, and the moved amount is recorded as the progress change. The deposit component is removed
 * from the building when it is empty or absent, and also after a transfer if the building is
 * farming or has nothing queued. Running productions under the same parent draw from one shared
 * deposit in query order.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Profiling;
using Unity.Transforms;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public class ProductionRunningSystem : MainThreadSystemBase
    {
        #region Building functions

        /// <summary>
        /// True only when the building carries a deposit component whose value is strictly
        /// positive; a missing component counts as no deposit.
        /// </summary>
        private bool HasProductionInDeposit(Entity owner)
        {
            if (!EntityManager.HasComponent<ProductionDepositComponent>(owner))
                return false;

            return EntityManager.GetComponentData<ProductionDepositComponent>(owner).Value > 0;
        }

        /// <summary>
        /// Reads the component without checking, so callers must first confirm it exists via
        /// HasProductionInDeposit.
        /// </summary>
        private int GetProductionFromDeposit(Entity owner)
        {
            return EntityManager.GetComponentData<ProductionDepositComponent>(owner).Value;
        }

        private void DeductProductionFromDeposit(Entity owner, int amount)
        {
            var depositComponent = EntityManager.GetComponentData<ProductionDepositComponent>(owner);
            depositComponent.Value -= amount;
            EntityManager.SetComponentData(owner, depositComponent);
        }

        /// <summary>
        /// Farming buildings drop any remaining deposit after a transfer, while other buildings
        /// keep leftovers as long as production is still queued for them.
        /// </summary>
        private void ClearDeposit(Entity owner)
        {
            var queuedProduction = EntityManager.GetBuffer<QueuedProduction>(owner);
            var addonComponent = EntityManager.GetComponentData<ProductionAddonComponent>(owner);

            if (addonComponent.Type == ProductionBuildingType.Farming || queuedProduction.IsEmpty)
            {
                EntityManager.RemoveComponent<ProductionDepositComponent>(owner);
            }
        }

        #endregion

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            // Structural changes are allowed because the deposit helpers add and remove components
            // on the owner inside the loop, so this runs on the main thread via Run.
            Entities
                .WithStructuralChanges()
                .WithAll<ProductionRunningComponent>()
                .ForEach((Entity entity,
                    ref ProductionProgressComponent progressComponent,
                    ref ProductionCountComponent countComponent,
                    ref ProductionProgressChangeComponent progressChangeComponent,
                    in Parent parent) =>
                {
                    var owner = parent.Value;

                    // Transfer the production from the deposit to this production.
                    if (HasProductionInDeposit(owner))
                    {
                        var productionAvailable = GetProductionFromDeposit(owner);
                        var oldCurrent = progressComponent.Current;
                        // Target is Required × Counter. For example, with Required 100, Counter 3,
                        // Current 250 and 80 available, 50 is needed, so 50 moves and the deposit
                        // keeps 30.
                        var amountToDeposit = Math.Min(progressComponent.Required * countComponent.Counter - oldCurrent, productionAvailable);
                        progressComponent.Current += amountToDeposit;

                        progressChangeComponent.Value = amountToDeposit;

                        DeductProductionFromDeposit(owner, amountToDeposit);
                        ClearDeposit(owner);
                    }
                    else
                    {
                        EntityManager.RemoveComponent<ProductionDepositComponent>(owner);
                    }
                }).Run();
        }
    }
}
