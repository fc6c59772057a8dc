using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Building
{
	/// <summary>
	/// Switching 'Active' and 'Inactive' buildings state by removing components.
	/// </summary>
	[UpdateInGroup(typeof(BuildingActivationSystemGroup))]
	public class BuildingStateSwitchSystem : MainThreadSystemBase
	{
		protected override void OnUpdate()
		{
			// Removals are queued and played back at the end so neither pass alters the entities
			// it is still iterating.
			EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.Temp);

			Entities
				.WithAll<BuildingActiveComponent>()
				.WithChangeFilter<BuildingActiveComponent>()
				.WithStructuralChanges()
				.WithoutBurst()
				.ForEach((Entity entity, ref DynamicBuffer<ChildEntityGroup> children) =>
				{
					if (EntityManager.HasComponent<BuildingInactiveComponent>(entity))
						ecb.RemoveComponent<BuildingInactiveComponent>(entity);

					for (int i = 0; i < children.Length; i++)
					{
						Entity child = (Entity)children[i];
						// Children are cleared as well so no part of the building keeps the
						// opposite state.
						if (EntityManager.HasComponent<BuildingInactiveComponent>(child))
							ecb.RemoveComponent<BuildingInactiveComponent>(child);
					}
				}).Run();

			Entities
				.WithAll<BuildingInactiveComponent>()
				.WithChangeFilter<BuildingInactiveComponent>()
				.WithStructuralChanges()
				.WithoutBurst()
				.ForEach((Entity entity, ref DynamicBuffer<ChildEntityGroup> children) =>
				{
					if (EntityManager.HasComponent<BuildingActiveComponent>(entity))
						ecb.RemoveComponent<BuildingActiveComponent>(entity);

					for (int i = 0; i < children.Length; i++)
					{
						Entity child = (Entity)children[i];
						if (EntityManager.HasComponent<BuildingActiveComponent>(child))
							ecb.RemoveComponent<BuildingActiveComponent>(child);
					}
				}).Run();

			// Both passes read components before playback, so a building holding both states loses
			// both.
			ecb.Playback(EntityManager);
			ecb.Dispose();
		}
	}
}
