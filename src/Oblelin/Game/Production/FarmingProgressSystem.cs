/*
 * Advances farming productions whose progress changed. Each time progress reaches its requirement,
 * one unit of the remaining count is consumed and one is recorded as done. When the count reaches
 * zero the batch finishes. A staffed farm gets its output at once and a new production from
 * FarmhouseStaffSystem. An unstaffed farm is marked for manual collection, which
 * FarmhouseStaffSystem collects once staff are assigned.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building.Farmhouse;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.Production
{

[UpdateBefore(typeof(ProductionCompleteSystem))]
[UpdateInGroup(typeof(ProductionSystemGroup))]
[UpdateAfter(typeof(ProductionRunningSystem))]
public class FarmingProgressSystem : MainThreadSystemBase
{
	private void CompleteProduction(Entity production, Entity module, int amount)
	{
		var manager = EntityManager;

		var buildingEntity = manager.GetComponentData<Parent>(module).Value;

		manager.RemoveComponent<ProductionRunningComponent>(production);
		if (!VisitorHelper.HasStaffAssigned(buildingEntity))
		{
			manager.AddComponentData(production, new ManualCollectionComponent {Amount = amount});
			return;
		}

		var farmhouseStaffSystem = ECS.GetExistingSystem<FarmhouseStaffSystem>();
		ECS.GetExistingSystem<ProductionProgressSystem>().CreateOutput(production, amount);
		manager.AddComponent<ProductionCompleteComponent>(production);
		farmhouseStaffSystem.CreateProduction(module);
	}	

	protected override void OnUpdate()
	{
		Entities.WithAll<FarmingProductionComponent>()
			.WithChangeFilter<ProductionProgressComponent>()
			.WithoutBurst()
			.WithStructuralChanges()
			.ForEach((Entity entity, ref ProductionProgressComponent progressComponent, ref ProductionCountComponent countComponent, in Parent parent) =>
			{
				var module = parent.Value;
				var required = progressComponent.Required;
				if (progressComponent.Current < required) return;

				// Clamping keeps the counter from going negative. Example: Counter 1 and Done 0
				// become Counter 0 and Done 1, so CompleteProduction runs with amount 1.
				countComponent.Counter = Math.Max(0, countComponent.Counter - 1);
				
				countComponent.Done++;
				if (countComponent.Counter == 0)
					CompleteProduction(entity, module, countComponent.Done);

				ProductionEvents.BroadcastProductionEvent(module, new ProductionEvents.ProgressChangedEvent(module, entity));
			}).Run();
	}
}

}
