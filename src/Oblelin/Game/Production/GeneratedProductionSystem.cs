/*
 * Turns an active production building's quality, base production, research modifiers, energy
 * supply and employee happiness into a daily point total. The total is dispatched as an
 * ADD_PRODUCTION_POINTS event together with the building. The system runs first in the production
 * group and only while a NextDayComponent singleton exists. The public getters expose stages of
 * the same formula, so callers can read the value with or without energy and happiness.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Oblelin.Game.Phase;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Jobs;
using UnityEngine;
using Events = Oblelin.Engine.Events;

namespace Oblelin.Game.Production
{

[UpdateInGroup(typeof(ProductionSystemGroup), OrderFirst = true)]
[UpdateBefore(typeof(ProductionCompleteSystem))]
public class GeneratedProductionSystem : MainThreadSystemBase
{
	protected override void OnCreate()
	{
		base.OnCreate();
		RequireSingletonForUpdate<NextDayComponent>();
	}

	public int GetGeneratedProduction(Entity building)
	{
		if (!EntityManager.HasComponent<QualityComponent>(building))
		{
			return 0;
		}
		
		var quality = EntityManager.GetComponentData<QualityComponent>(building).Value;
		var generatedProductionWithoutSupplyRate
			= GetGeneratedProduction(building, quality);

		var bonus = HappinessUtils.GetHappinessBonusFromEmployees(building);
		// The value is rounded twice, once after energy and again after happiness. Example:
		// quality 3, bonus 1, base 4 and multiplier 0.5 give 12. An energy rate of 0.5 gives 6. A
		// happiness bonus of 0.2 gives 7.2, which is returned as 7.
		return Mathf.RoundToInt(generatedProductionWithoutSupplyRate * (1 + bonus));
	}

	public int GetGeneratedProductionWithoutEnergy(Entity building, int buildingQuality)
	{
		// Leaves out both the energy supply rate and the happiness bonus, not just energy.
		return Mathf.RoundToInt(GetGeneratedProductionWithoutSupplyRate(building, buildingQuality));
	}

	public int GetGeneratedProduction(Entity building, int buildingQuality)
	{
		var basePointsWithoutSupplyRate = GetGeneratedProductionWithoutSupplyRate(building, buildingQuality);
		var energySupplyRate = 1f;

		// Buildings without an EnergySupplyRateComponent count as fully supplied.
		if (EntityManager.HasComponent<EnergySupplyRateComponent>(building))
			energySupplyRate = EntityManager.GetComponentData<EnergySupplyRateComponent>(building).Value;

		return Mathf.RoundToInt(basePointsWithoutSupplyRate * energySupplyRate);
	}

	public int GetBuildingBaseProduction(Entity building)
	{
		var buildingComponent = EntityManager.GetComponentData<ProductionBuildingComponent>(building);
		return buildingComponent.DefaultProduction;
	}

	public float GetProductionBonus(ProductionBuildingType type)
	{
		return ResearchEffectGetter<ProductionBonusModifierComponent, ProductionBuildingType>.GetModifier(type);
	}
	
	public float GetProductionMultiplier(ProductionBuildingType type)
	{
		return ResearchEffectGetter<ProductionMultiplierModifierComponent, ProductionBuildingType>.GetModifier(type);
	}

	private float GetGeneratedProductionWithoutSupplyRate(Entity building, int buildingQuality)
	{
		// Returns 0 for buildings that are not production buildings. GetBuildingBaseProduction has
		// no such check and needs the component to be present.
		if (!EntityManager.HasComponent<ProductionBuildingComponent>(building))
		{
			return 0;
		}

		var baseProduction = GetBuildingBaseProduction(building);
		var buildingComponent = EntityManager.GetComponentData<ProductionBuildingComponent>(building);
		var productionBonus = GetProductionBonus(buildingComponent.Type);
		var productionMultiplier = GetProductionMultiplier(buildingComponent.Type);

		return (buildingQuality + productionBonus + baseProduction) * (1 + productionMultiplier);
	}
	
	protected override void OnUpdate()
	{
		Entities
			.WithoutBurst()
			.WithStructuralChanges()
			.WithAll<BuildingActiveComponent, QualityComponent>()
			.ForEach((Entity entity, in ProductionBuildingComponent productionBuildingComponent) =>
			 {
				 var point = GetGeneratedProduction(entity);

				 // A zero result, such as from an energy supply rate of 0, sends no event.
				 if (point == 0) return;

				 Engine.Events.EventBus.Dispatch(ProductionEvents.ADD_PRODUCTION_POINTS, (entity, point));
			 }).Run();
	}
}

}
