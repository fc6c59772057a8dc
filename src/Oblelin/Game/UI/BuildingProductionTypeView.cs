/*
 * Classifies a building into a ProductionType and pushes it as the dispatcher state, so linked UI
 * can switch visuals for each kind of building.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingProductionTypeView : StateView<Entity, BuildingProductionTypeView.ProductionType>
    {
        /// <summary>
        /// States dispatched by this view; Crafting is also the fallback for any building not
        /// matched in UpdateState.
        /// </summary>
        public enum ProductionType
        {
            Crafting,
            Recycle,
            Farming,
            Canteen,
            Research,
        }

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Exists(data);
        }
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            ProductionType type = ProductionType.Crafting;
            
            // A science lab takes priority over a production component, so an entity with both is
            // shown as Research.
            if (ECS.Has<ScienceLabComponent>(Data))
                type = ProductionType.Research;
            else if (ECS.Has<ProductionBuildingComponent>(Data))
                type = ECS.Get<ProductionBuildingComponent>(Data).Type switch
                {
                    ProductionBuildingType.Cooking => ProductionType.Canteen,
                    ProductionBuildingType.Farming => ProductionType.Farming,
                    ProductionBuildingType.Recycling => ProductionType.Recycle,
                    _ => ProductionType.Crafting
                };
            
            process.Add(Dispatcher.SetState(type, instant, cancellationToken));
        }
    }
}
