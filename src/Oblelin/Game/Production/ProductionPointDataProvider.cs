/*
 * Computes a building's daily production points and how many of them a module's queued or active
 * productions already claim. RefreshData reads the total from GeneratedProductionSystem, spends a
 * running budget on each claiming production's remaining cost, stores used points as total minus
 * what is left, then raises OnDataUpdated. The values are only current after RefreshData runs; the
 * constructor does not call it.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public class ProductionPointDataProvider : IProductionPointDataProvider
    {
        private Entity m_moduleEntity;
        private Entity m_buildingEntity;
        private int m_totalDailyPoint;
        private int m_usedDailyPoint;

        public Entity ModuleEntity => m_moduleEntity;
        
        public Entity BuildingEntity => m_buildingEntity;
        
        public int TotalDailyPoint => m_totalDailyPoint;
        
        public int UsedDailyPoint => m_usedDailyPoint;
        
        /// <summary>
        /// True while some of the day's points are still unclaimed.
        /// </summary>
        public bool HasOverflowPoints => m_totalDailyPoint > m_usedDailyPoint;
        
        public event Action OnDataUpdated;

        public ProductionPointDataProvider(Entity building, Entity module)
        {
            m_buildingEntity = building;
            m_moduleEntity = module;
        }
        
        public void RefreshData()
        {
            var productionList = ECS.GetDynamicBuffer<ChildEntityGroup>(m_moduleEntity);
            var generatedProductionSystem = ECS.GetExistingSystem<GeneratedProductionSystem>();

            // total starts as the day's generated points and is then spent down as the remaining
            // budget.
            int total = m_totalDailyPoint = generatedProductionSystem.GetGeneratedProduction(m_buildingEntity);
            
            var activeProduction = Entity.Null;
            if (ECS.Has<ActiveProductionComponent>(m_moduleEntity))
            {
                activeProduction = ECS.Get<ActiveProductionComponent>(m_moduleEntity).Value;
            }
            Entity production = new Entity();
            
            for (int i = 0; i < productionList.Length; i++)
            {
                production = productionList[i].Value;
                if (ECS.Has<ProductionQueuedComponent>(production) || activeProduction == production)
                {
                    // Without a count component a production counts as one unit.
                    int count = 1;
                    if (ECS.Has<ProductionCountComponent>(production))
                    {
                        count = ECS.Get<ProductionCountComponent>(production).Counter;
                    }

                    int progress = 0;

                    ProductionConfig productionConfig = null;
                    // setting already has production started (already selected recipe by player from UI)
                    if (ECS.HasConfig<ProductionConfig>(production))
                    {
                        productionConfig = ECS.GetConfig<ProductionConfig>(production);
                    }
                    // when user select another recipe in setting than what could be source for the choosen recipe from the player (reset)
                    else if (ECS.HasDynamicBuffer<ResourceInput>(production))
                    {
                        productionConfig = RecyclerHelper.GetProductionWithOutput(ECS.GetDynamicBuffer<ResourceInput>(production)[0].Value);
                    }
                    
                    // A production with no resolvable config claims no points.
                    int productionPerUnit = productionConfig != null
                        ? ProductionHelper.GetRequiredProduction(productionConfig, m_buildingEntity)
                        : 0;
                    
                    if (ECS.Has<ProductionProgressComponent>(production))
                    {
                        progress = ECS.Get<ProductionProgressComponent>(production).Current;
                    }

                    // Example: 100 points, 30 per unit, 3 units and 20 progress leave 70 still
                    // needed, so 30 remain; a next production needing 50 exceeds that, and the
                    // budget clamps to 0 instead of going negative.
                    int queuedProduction = productionPerUnit * count - progress;
                    total = queuedProduction > total ? 0 : total-queuedProduction;
                }
            }

            // Because the budget never drops below 0, used points never exceed the total; in the
            // example, 100 - 0 = 100.
            m_usedDailyPoint = TotalDailyPoint - total;
            
            OnDataUpdated?.Invoke();
        }
    }
}
