/*
 * Turns marker components into building events: for each entity marked DispatchActiveComponent or
 * DispatchInactiveComponent, it dispatches the matching event with the entity's Instance as
 * context. Both loops run without Burst and allow structural changes because they call the managed
 * EventBus and remove components.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Building
{
	/// <summary>
	/// Dispatching the building active/inactive events.
	/// </summary>
	[UpdateInGroup(typeof(BuildingActivationSystemGroup))]
	public class BuildingActivityDispatchSystem : SystemBase
	{
		protected override void OnUpdate()
		{
			Entities
				.WithAll<DispatchActiveComponent>()
				.WithStructuralChanges()
				.WithoutBurst()
				.ForEach((Entity entity, UnityInstanceComponent prefabInstanceComponent) =>
				{
					EventBus.WithContext(prefabInstanceComponent.Instance)
						.Dispatch(BuildingEvents.ON_BUILDING_ACTIVATED);
					
					// Removing the marker limits each marker to one event; an entity still marked
					// would match the query and fire again next update.
					EntityManager.RemoveComponent<DispatchActiveComponent>(entity);
				}).Run();

			Entities
				.WithAll<DispatchInactiveComponent>()
				.WithStructuralChanges()
				.WithoutBurst()
				.ForEach((Entity entity, UnityInstanceComponent prefabInstanceComponent) =>
				{
					EventBus.WithContext(prefabInstanceComponent.Instance)
						.Dispatch(BuildingEvents.ON_BUILDING_DEACTIVATED);
					
					EntityManager.RemoveComponent<DispatchInactiveComponent>(entity);
				}).Run();
		}
	}
}
