/*
 * Each frame, sums an entity's build, occupied-tile and entry-tile costs into its
 * TotalCostComponent. It is ordered after CalculateOccupiedTilesCostSystem so that the occupied
 * cost is current. Unlike those two systems, it does not check for an active zone.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;
using Unity.Entities;
using Unity.Jobs;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.ZoneManagement;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(CalculateOccupiedTilesCostSystem))]
    public class CalculateTotalCostSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            // WithAny limits the pass to entities with at least one cost part, so a total with
            // none of them is left untouched.
            Entities
                .WithoutBurst()
                .WithAny<BuildCostComponent, OccupiedTilesCostComponent, EntryTilesCostComponent>()
                .ForEach((Entity entity, TotalCostComponent totalCostComponent) =>
            {
                // The total is rebuilt from scratch each frame, and a missing part simply
                // contributes nothing.
                totalCostComponent.Value.Clear();

                // Each part is optional, so its presence is checked before ItemUtils.CombineItems
                // folds it into the total.
                if (EntityManager.HasComponent<BuildCostComponent>(entity))
                {
                    var buildCost = EntityManager.GetComponentObject<BuildCostComponent>(entity).Value;
                    ItemUtils.CombineItems(totalCostComponent.Value, buildCost);
                }

                if (EntityManager.HasComponent<OccupiedTilesCostComponent>(entity))
                {
                    Dictionary<ConfigId, int> occupiedCost = EntityManager.GetComponentObject<OccupiedTilesCostComponent>(entity).Value;
                    ItemUtils.CombineItems(totalCostComponent.Value, occupiedCost);
                }

                if (EntityManager.HasComponent<EntryTilesCostComponent>(entity))
                {
                    Dictionary<ConfigId, int> entryTilesCost = EntityManager.GetComponentObject<EntryTilesCostComponent>(entity).Value;
                    ItemUtils.CombineItems(totalCostComponent.Value, entryTilesCost);
                }
            })
            .Run();
        }
    }
}
