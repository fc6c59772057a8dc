/*
 * FarmBayData takes a snapshot of a farm bay entity, its add-on config and its daily point, along
 * with a ProductionDataPack that describes whatever production is active on the bay, all read from
 * the ECS world. The constructor looks up the config and then calls UpdateProductionData. That
 * method resets the pack to EmptyData and fills it from the bay's ActiveProductionComponent, the
 * production's config and its count and progress components. Both types are structs that hold
 * copied values, so the snapshot changes only when UpdateProductionData runs again.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Database;
using System;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;

namespace Oblelin.Game.Production
{
    [Serializable]
    public struct FarmBayData
    {
        public Entity FarmBayEntity;
        public BuildingAddOnConfig FarmBayAddonConfig;
        public int DailyPoint;

        public uint BoostPoint;

        public ProductionDataPack CurrentActivateFarmingData;

        /// <summary>
        /// Empty when the bay entity no longer exists or no BuildingAddOnConfig was found for it.
        /// </summary>
        public bool IsEmpty => !ECS.Exists(FarmBayEntity) || FarmBayAddonConfig == null;
        public bool HasCurrentActivatedFarming => !CurrentActivateFarmingData.IsEmpty;
        /// <summary>
        /// A bay with no config counts as unlocked; otherwise the config's unlock requirements
        /// decide.
        /// </summary>
        public bool IsUnlocked => FarmBayAddonConfig == null ? true : FarmBayAddonConfig.UnlockRequirements.AreAllRequirementsMet();

        public FarmBayData(Entity bay, int dailyPoint)
        {
            FarmBayEntity = bay;
            FarmBayAddonConfig = ECS.GetConfig<BuildingAddOnConfig>(FarmBayEntity);
            if (FarmBayAddonConfig == null)
                Debug.LogError("cant fine config");
            DailyPoint = dailyPoint;
            // A C# struct constructor has to assign these fields before it can call an instance
            // method such as UpdateProductionData.
            CurrentActivateFarmingData = default;
            BoostPoint = 0;
            UpdateProductionData();
        }

        public void UpdateProductionData()
        {
            // Resetting first means a bay that is gone, or that has no active production, ends up
            // with EmptyData, so HasCurrentActivatedFarming returns false.
            CurrentActivateFarmingData = ProductionDataPack.EmptyData;

            if (ECS.Exists(FarmBayEntity) && ECS.Has<ActiveProductionComponent>(FarmBayEntity))
            {
                var productionEntity = ECS.Get<ActiveProductionComponent>(FarmBayEntity).Value;
                var config = ECS.GetConfig<ProductionConfig>(productionEntity);

                CurrentActivateFarmingData = new ProductionDataPack()
                {
                    ProductionEntity = productionEntity,
                    QueuedProductionConfig = config,
                    DailyAddPoint = (uint)DailyPoint,
                    UnitPointRequired = (uint)config.RequiredProduction
                };

                // If the production entity lacks this component, ProduceAmount stays 0;
                // CurrentProductionPoint below works the same way.
                if (ECS.Has<ProductionCountComponent>(productionEntity))
                {
                    CurrentActivateFarmingData.ProduceAmount = (uint)ECS.Get<ProductionCountComponent>(productionEntity).Counter;
                }

                if (ECS.Has<ProductionProgressComponent>(productionEntity))
                {
                    var progress = ECS.Get<ProductionProgressComponent>(productionEntity);
                    CurrentActivateFarmingData.CurrentProductionPoint = (uint)progress.Current;
                }
            }
        }
    }


    [Serializable]
    public struct ProductionDataPack
    {
        public Entity ProductionEntity;
        public ProductionConfig QueuedProductionConfig;
        public uint ProduceAmount;
        public uint UnitPointRequired;
        public uint CurrentProductionPoint;
        public uint DailyAddPoint;
        public uint BoostPoint;

        /// <summary>
        /// Only the entity is checked here, whereas IsEmpty also needs a non-null config.
        /// </summary>
        public bool IsValidData => ECS.Exists(ProductionEntity);

        public bool IsEmpty => QueuedProductionConfig == null || !ECS.Exists(ProductionEntity);

        public static ProductionDataPack EmptyData = new ProductionDataPack()
        {
            ProductionEntity = Entity.Null
        };
    }
}
