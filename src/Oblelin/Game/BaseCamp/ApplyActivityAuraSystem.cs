/*
 * Runs only while some entity has an aura-application component. Each update marks every entity
 * with an activity or global aura component for activity-list recalculation.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
	public class ApplyActivityAuraSystem : MainThreadSystemBase
	{
        protected override void OnCreate()
        {
	        base.OnCreate();
            RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<ApplyAuraComponent>()));
        }

        protected override void OnUpdate()
		{
			// The markers are queued in the shared command buffer, so they appear when that buffer
			// plays back, not during this loop.
			var ecb = GetSingleton<EcbSingletonEntity>().CommandBuffer;

			Entities.WithAll<ActivityComponent>().ForEach(
				(Entity entity) =>
				{
					ecb.AddComponent<RecalculateActivityListComponent>(entity);
				}).Run();

			Entities.WithAll<GlobalAuraComponent>().ForEach(
				(Entity entity) =>
				{
					ecb.AddComponent<RecalculateActivityListComponent>(entity);
				}).Run();
		}
	}
}
