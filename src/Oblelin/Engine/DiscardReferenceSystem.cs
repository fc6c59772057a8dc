/*
 * Reports entities that still carry a UniqueIdComponent but no longer have
 * UniqueIdDeadFlagComponent. It dispatches ENTITY_DESTROYED with the id and the entity, which
 * ReferenceManager uses to drop its id-to-entity entry, and then queues removal of the id.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Engine
{
	public class DiscardReferenceSystem : MainThreadSystemBase
	{
		protected override void OnUpdate()
		{
			var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

			Entities
				.WithName(nameof(DiscardReferenceSystem))
				.WithNone<UniqueIdDeadFlagComponent>()
				.WithStructuralChanges()
				.ForEach((Entity entity, in UniqueIdComponent referenceComponent) =>
				{
					EventBus.Dispatch(DiscardReferenceSystemEvents.ENTITY_DESTROYED, (referenceComponent.Value, entity));
					// The removal goes through the end-of-simulation buffer, so once it plays back
					// the entity stops matching this query and is not reported again.
					ecb.RemoveComponent<UniqueIdComponent>(entity);
				})
				.Run();
		}
	}

	public static class DiscardReferenceSystemEvents
	{
		public static EventBusEvent<(UniqueId Id, Entity Entity)> ENTITY_DESTROYED { get; } = new();
	}
}
