/*
 * Computes a visitor's target happiness and a building's bonus from happy employees. Target
 * happiness is the sum of living place, job and food parts, capped at the rarity maximum from
 * HappinessConfig. The entity overloads gather their inputs from ECS components and forward them
 * to the full overload. The employee bonus sums how far each staffed slot's happiness ratio goes
 * past the configured threshold.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.Energy;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;

public static class HappinessUtils
{
    /// <summary>
    /// Computes (default quality + furniture quality) * (1 + aura) * (1 + ticket) * energy supply
    /// rate, and uses 0 and 1 when the quality or energy component is missing. Example: 10 + 20,
    /// aura 0.5 and energy 0.8 give 30 * 1.5 * 1 * 0.8 = 36.
    /// </summary>
    public static float CalculateLivingPlaceBonus(Entity livingPlace)
    {
        // Not living anywhere
        if (livingPlace == Entity.Null)
            return 0;

        int defaultQuality = 0;
        if (ECS.Has<DefaultQualityComponent>(livingPlace))
            defaultQuality = ECS.Get<DefaultQualityComponent>(livingPlace).Value;

        float energyMultiplier = 1;
        if (ECS.Has<EnergySupplyRateComponent>(livingPlace))
            energyMultiplier = ECS.Get<EnergySupplyRateComponent>(livingPlace).Value;

        // Unlike the two optional components, this buffer is read without a check, so the living
        // place must have it.
        var buildingFurniture = ECS.GetDynamicBuffer<ChildEntityGroup>(livingPlace);

        int furnitureQuality = BuildingQualityUtils.CalculateFurnitureQuality(in buildingFurniture);
        float auraBonus = BuildingQualityUtils.GetAuraQualityBonus(in livingPlace);
        float ticketBonus = 0;

        float qualityModifier = (defaultQuality + furnitureQuality) * (1 + auraBonus) * (1 + ticketBonus);

        return qualityModifier * energyMultiplier;

    }

    /// <summary>
    /// Returns the job's ProvideHappiness, raised by FavoriteJobBonusMultiplier when the job id is
    /// in the employee's preference buffer. Example: 10 with 0.5 gives 15; no job gives 0.
    /// </summary>
    public static float CalculateJobBonus(Entity employee, JobSlotReference job)
    {
        if (job == null)
            return 0;

        float happinessBonus = 0;
        
        happinessBonus = job.Config.ProvideHappiness;

        if (ECS.GetDynamicBuffer<VisitorJobPreferenceElementData>(employee)
            .Contains(x => x.Value == job.Config.Id))
            happinessBonus *= 1 + HappinessConfig.Instance.FavoriteJobBonusMultiplier;

        return happinessBonus;
    }

    /// <summary>
    /// An empty id, or an id that is not in the database, adds no food happiness.
    /// </summary>
    public static float CalculateFoodBonus(ConfigId foodItem, bool isFavorite)
    {
        if (foodItem == ConfigId.Empty)
            return 0;

        var itemConfig = ObjectDatabase.Instance.GetObject<ItemConfig>(foodItem);
        if (itemConfig == default)
            return 0;

        float happinessBonus = itemConfig.Happiness;
        
        if (isFavorite)
            happinessBonus *= 1 + HappinessConfig.Instance.FavoriteFoodHappinessMultiplier;
        
        return happinessBonus;
    }

    public static float CalculateTargetHappiness(VisitorRarityType rarity, Entity livingPlace, 
        Entity employee, JobSlotReference job, ConfigId food, bool isFavoriteFood)
    {
        int capHappiness = HappinessConfig.Instance.GetMaxHappiness(rarity);
        float targetHappiness =
            CalculateLivingPlaceBonus(livingPlace) +
            CalculateJobBonus(employee, job) + 
            CalculateFoodBonus(food, isFavoriteFood);
        
        // Caps only from above; a negative sum passes through unchanged.
        return Mathf.Min(capHappiness, targetHappiness);
    }

    public static float CalculateTargetHappiness(Entity employee, JobSlotReference job)
    {
        var rarity = ECS.Get<VisitorRarityComponent>(employee).Value;
        var livingPlace = Entity.Null;
        // The living place is optional, but the rarity and VisitorBuyFoodComponent components must
        // exist.
        if (ECS.Has<LivingComponent>(employee))
            livingPlace = ECS.Get<LivingComponent>(employee).LivingAt;
        
        var buyFoodComponent = ECS.Get<VisitorBuyFoodComponent>(employee);
        var food = buyFoodComponent.Value;
        var isFavoriteFood = buyFoodComponent.IsFavourite;
            
        return CalculateTargetHappiness(rarity, livingPlace, employee, job, food, isFavoriteFood);
    }
    
    /// <summary>
    /// Lets the caller supply the living place, while the job comes from the employee's assigned
    /// slot.
    /// </summary>
    public static float CalculateTargetHappiness(Entity employee, Entity livingPlace)
    {
        var rarity = ECS.Get<VisitorRarityComponent>(employee).Value;
        var buyFoodComponent = ECS.Get<VisitorBuyFoodComponent>(employee);
        var food = buyFoodComponent.Value;
        var isFavoriteFood = buyFoodComponent.IsFavourite;
            
        return CalculateTargetHappiness(rarity, livingPlace, employee, JobSystemHelper.GetAssignedSlot(employee), food, isFavoriteFood);
    }
    /// <summary>
    /// Gets bonus value for production (or any other system that implements same logic) that is provided by employees on shift
    /// Should be applied in following way: production = production + production * GetHappinessBonusFromEmployees
    /// </summary>
    /// <param name="building">the building that has JobSlotData attached</param>
    /// <returns>float value that symbolizes bonus. for example value of 1.5 would symbolize 150% bonus (0.5 + 1f (for 100% increase))</returns>
    public static float GetHappinessBonusFromEmployees(Entity building)
    {
        if (!ECS.HasDynamicBuffer<JobSlotData>(building)) return 0;
        
        var slots = ECS.GetDynamicBuffer<JobSlotData>(building);

        // The bonus adds up over all staffed slots and can exceed 1. Example: threshold 0.6 with
        // ratios 0.8 and 1.0 gives 0.2 + 0.4 = 0.6.
        float bonusMultiplier = 0;

        for (int i = 0; i < slots.Length; i++)
        {
            var slot = slots[i];
            // Empty slots add nothing.
            if (slot.CompanionEntity == Entity.Null) continue;
            
            var employee = slot.CompanionEntity;

            var rarity = ECS.Get<VisitorRarityComponent>(employee).Value;
            var happiness = ECS.Get<HappinessComponent>(employee).Value;
            
            var maxHappiness = HappinessConfig.Instance.GetMaxHappiness(rarity);
            var current01 = (float)happiness / maxHappiness;

            var bonusThreshold = HappinessConfig.Instance.BuildingBonusFromEmployeeThreshold;

            if (current01 < bonusThreshold) continue;
            
            bonusMultiplier += current01 - bonusThreshold;
        }

        return bonusMultiplier;
    }
}
