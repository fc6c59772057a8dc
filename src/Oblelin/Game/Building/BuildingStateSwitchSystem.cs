using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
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
			// Removals are queued and played back after each pass so neither pass alters the entities
			// it is still iterating.
			EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.Temp);

			Entities
				.WithAll<BuildingActiveComponent>()
				.WithChangeFilter<BuildingActiveComponent>()
				.WithStructuralChanges()
				.WithoutBurst()
				.ForEach((Entity entity, ref DynamicBuffer<ChildEntityGroup> children) =>
				{
					// A building given both states keeps the one its link to the HQ gives it: an
					// unlinked one is left to the second pass, which takes the active state away.
					if (EntityManager.HasComponent<BuildingInactiveComponent>(entity) &&
					    !EntityManager.HasComponent<ConnectedBuildingComponent>(entity))
						return;

					if (EntityManager.HasComponent<BuildingInactiveComponent>(entity))
						ecb.RemoveComponent<BuildingInactiveComponent>(entity);

					for (int i = 0; i < children.Length; i++)
					{
						Entity child = children[i];
						// Children are cleared as well so no part of the building keeps the
						// opposite state.
						if (EntityManager.HasComponent<BuildingInactiveComponent>(child))
							ecb.RemoveComponent<BuildingInactiveComponent>(child);
					}
				}).Run();

			ecb.Playback(EntityManager);
			ecb.Dispose();
			ecb = new EntityCommandBuffer(Allocator.Temp);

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
						Entity child = children[i];
						if (EntityManager.HasComponent<BuildingActiveComponent>(child))
							ecb.RemoveComponent<BuildingActiveComponent>(child);
					}
				}).Run();

			// The second pass runs after the first pass's removals are played back, so a building
			// holding both states keeps only the one the first pass chose.
			ecb.Playback(EntityManager);
			ecb.Dispose();
		}
	}
}
