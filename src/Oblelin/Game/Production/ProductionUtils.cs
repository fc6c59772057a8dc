/*
 * Static helpers that compute a building's production or research output. Each dispatch checks
 * ScienceLabComponent first, then ProductionBuildingComponent, and routes to
 * GeneratedResearchSystem or GeneratedProductionSystem. The employee helpers derive a quality for
 * one job slot, round it, and feed it to those systems; differences between two such results give
 * an employee's marginal output. GetProductionDetails collects the factors behind a building's
 * output into one struct.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Energy;
using Oblelin.Game.Research;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Production
{
    public static class ProductionUtils
    {
        /// <summary>
        /// The quality is rounded with Mathf.RoundToInt, so 72.6 becomes 73, and it is then passed
        /// to the explicit-quality overload.
        /// </summary>
        public static int CalculateProduction(Entity building, Entity employee, int jobSlotIndex)
        {
            var quality = BuildingQualityUtils.CalculateBuildingQuality(building, employee, jobSlotIndex);
            return GetGeneratedProductionOrResearch(building, Mathf.RoundToInt(quality));
        }

        /// <summary>
        /// Output with the new employee minus output with the current one in the same slot; for
        /// example, 55 against 40 gives +15, and a negative result means a loss.
        /// </summary>
        public static int CalculateProductionChangeForEmployee(Entity building, Entity currentEmployee, Entity employee, int jobSlotIndex)
        {
            var currentProduction = CalculateProduction(building, currentEmployee, jobSlotIndex);
            return CalculateProduction(building, employee, jobSlotIndex) - currentProduction;
        }

        /// <summary>
        /// Uses Entity.Null as the baseline occupant, so the result compares the slot filled by
        /// this employee against that baseline.
        /// </summary>
        public static int CalculateEmployeeProvidedProduction(Entity building, Entity employee, int jobSlotIndex)
        {
            return CalculateProductionChangeForEmployee(building, Entity.Null, employee, jobSlotIndex);
        }

        /// <summary>
        /// A building with both components yields its research value because the lab check runs
        /// first; a building with neither logs an error and returns 0.
        /// </summary>
        public static int GetDefaultProductionOrResearch(Entity building)
        {
            if (building.Has<ScienceLabComponent>())
            {
                return building.Get<ScienceLabComponent>().DefaultResearch;
            }
            if (building.Has<ProductionBuildingComponent>())
            {
                return building.Get<ProductionBuildingComponent>().DefaultProduction;
            }
            Debug.LogError($"Entity {building} is neither a production nor a sciencelab building, so what are we doing here ?");
            return 0;
        }

        /// <summary>
        /// Lets the generating system work out the quality itself, while the overload below takes
        /// an already computed quality.
        /// </summary>
        public static int GetGeneratedProductionOrResearch(Entity building)
        {
            if (building.Has<ScienceLabComponent>())
            {
                return ECS.GetExistingSystem<GeneratedResearchSystem>().GetGeneratedResearch(building);
            }

            if (building.Has<ProductionBuildingComponent>())
            {
                return ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(building);
            }

            Debug.LogError($"Entity {building} is neither a production nor a sciencelab building, so what are we doing here ?");
            return 0;
        }

        public static int GetGeneratedProductionOrResearch(Entity building, int quality)
        {
            if (building.Has<ScienceLabComponent>())
            {
                return ECS.GetExistingSystem<GeneratedResearchSystem>().GetGeneratedResearch(building, quality);
            }

            if (building.Has<ProductionBuildingComponent>())
            {
                return ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProduction(building, quality);
            }

            Debug.LogError($"Entity {building} is neither a production nor a sciencelab building, so what are we doing here ?");
            return 0;
        }

        /// <summary>
        /// Uses the building's stored quality and, unlike the methods above, returns 0 silently
        /// when the quality component or a building type is missing.
        /// </summary>
        public static int GetGeneratedProductionOrResearchWithoutSupplyRate(Entity building)
        {
            if (!building.Has<QualityComponent>())
                return 0;
            var quality = building.Get<QualityComponent>().Value;
            if (building.Has<ScienceLabComponent>())
            {
                return ECS.GetExistingSystem<GeneratedResearchSystem>().GetGeneratedResearchWithoutElectrity(building, quality);
            }

            if (building.Has<ProductionBuildingComponent>())
            {
                return ECS.GetExistingSystem<GeneratedProductionSystem>().GetGeneratedProductionWithoutEnergy(building, quality);
            }

            return 0;
        }

        /// <summary>
        /// Holds the separate factors behind a building's output together with the total computed
        /// by the matching generating system.
        /// </summary>
        public struct ProductionDetails
        {
            public int DefaultProduction;
            public float ResearchBonus;
            public float ResearchMultiplier;
            public int BuildingQuality;
            public float EnergyEfficiency;
            public float EmployeeHappinessMultiplier;
            public int TotalProduction;
        }

        /// <summary>
        /// A nonexistent entity yields the default struct with every field zero. Quality and energy
        /// supply rate are read without checks for both building kinds.
        /// </summary>
        public static ProductionDetails GetProductionDetails(Entity building)
        {
            if (!ECS.Exists(building))
            {
                return default(ProductionDetails);
            }

            var result = new ProductionDetails();
            result.BuildingQuality = ECS.Get<QualityComponent>(building).Value;
            result.EnergyEfficiency = ECS.Get<EnergySupplyRateComponent>(building).Value;
            // The happiness bonus is added to 1, so a bonus of 0.2 gives a multiplier of 1.2.
            result.EmployeeHappinessMultiplier = 1f + HappinessUtils.GetHappinessBonusFromEmployees(building);

            if (ECS.Has<ScienceLabComponent>(building))
            {
                var system = ECS.GetExistingSystem<GeneratedResearchSystem>();
                result.DefaultProduction = ECS.Get<ScienceLabComponent>(building).DefaultResearch;
                result.ResearchBonus = ResearchEffectGetter<ResearchBonusModifierComponent>.GetModifier();
                // For labs the multiplier is stored as the raw modifier, whereas production
                // buildings below store 1 plus the modifier.
                result.ResearchMultiplier = ResearchEffectGetter<ResearchMultiplierModifierComponent>.GetModifier();
                result.TotalProduction = system.GetGeneratedResearch(building);
            }
            else
            {
                // Any building that is not a lab is treated as a production building, so it must
                // carry ProductionBuildingComponent.
                var system = ECS.GetExistingSystem<GeneratedProductionSystem>();
                var buildingType = ECS.Get<ProductionBuildingComponent>(building).Type;
                result.DefaultProduction = ECS.Get<ProductionBuildingComponent>(building).DefaultProduction;
                // The production bonus and multiplier modifiers are looked up per building type,
                // so buildings of different types can get different values.
                result.ResearchBonus = ResearchEffectGetter<ProductionBonusModifierComponent, ProductionBuildingType>.GetModifier(buildingType);
                result.ResearchMultiplier = 1f + ResearchEffectGetter<ProductionMultiplierModifierComponent, ProductionBuildingType>.GetModifier(buildingType);
                result.TotalProduction = system.GetGeneratedProduction(building);
            }

            return result;
        }
    }
}
