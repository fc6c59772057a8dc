/*
 * Keeps staffed farming modules busy on each day change. A farming addon whose building has staff
 * either gets a new production started, or has a finished production that is waiting for manual
 * collection turned into output and replaced by a new one. The system updates only while a
 * NextDayComponent singleton exists. FarmingProgressSystem also calls CreateProduction when a
 * staffed farm completes, so both paths draw from the same shuffled config list.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building.Farmhouse;
using Oblelin.Game.Phase;
using Oblelin.Game.Storage;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.Production
{

[UpdateInGroup(typeof(ProductionSystemGroup))]
public class FarmhouseStaffSystem : MainThreadSystemBase
{
	protected override void OnCreate()
	{
		base.OnCreate();
		RequireSingletonForUpdate<NextDayComponent>();
	}

	private void CollectProduction(Entity production, int amount)
	{
		ECS.GetExistingSystem<ProductionProgressSystem>().CreateOutput(production, amount);
		
		// Swapping ManualCollectionComponent for ProductionCompleteComponent keeps OnUpdate from
		// collecting the same production again on a later pass.
		EntityManager.RemoveComponent<ManualCollectionComponent>(production);
		EntityManager.AddComponent<ProductionCompleteComponent>(production);
	}

	public void CreateProduction(Entity module)
	{
		// The in-place shuffle makes the first eligible config a random pick. If no config has its
		// unlock requirements met, the loop ends and the module gets no production.
		m_farmingConfigs.Shuffle();

		foreach (var farmingConfig in m_farmingConfigs)
		{
			if (!farmingConfig.UnlockRequirements.AreAllRequirementsMet())
				continue;
			var createProductionData = new CreateProductionData
			{
				Amount = 1,
				Config = farmingConfig,
				InputStorage = StorageType.Warehouse,
				OutputStorage = StorageType.Warehouse,
				MasteryModifier = 0,
				Owner = module
			};
			CreateProductionHelper.CreateProduction(createProductionData);
			return;
		}
	}
	
	/// <summary>
	/// A copy of the cached database list, so the in-place shuffle leaves the database's own
	/// collection untouched.
	/// </summary>
	private readonly List<FarmingConfig> m_farmingConfigs = new List<FarmingConfig>(SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<FarmingConfig>());

	protected override void OnUpdate()
	{
		Entities
			.WithName("OnUpdate_LambdaJob0")
			.WithoutBurst()
			.WithStructuralChanges()
			.ForEach((Entity entity, ref DynamicBuffer<QueuedProduction> queuedProductionBuffer, in Parent parent, in ProductionAddonComponent productionAddonComponent) =>
			{
				if (productionAddonComponent.Type != ProductionBuildingType.Farming)
					return;

				if (!VisitorHelper.HasStaffAssigned(parent.Value))
					return;

				// A module with no active production starts one right away. Otherwise it is left
				// alone unless its current production is waiting for manual collection.
				if (!EntityManager.HasComponent<ActiveProductionComponent>(entity))
				{
					CreateProduction(entity);
					return;
				}

				var activeProductionAddon = EntityManager.GetComponentData<ActiveProductionComponent>(entity);
				var activeProduction = activeProductionAddon.Value;

				if (EntityManager.HasComponent<ManualCollectionComponent>(activeProduction))
				{
					var collectionComponent = EntityManager.GetComponentData<ManualCollectionComponent>(activeProduction);
					CollectProduction(activeProduction, collectionComponent.Amount);
					CreateProduction(entity);
				}

			}).Run();
	}
}

}
