/*
 * Keeps a system-state buffer of entities owned by another entity. When an owner holding that
 * buffer lacks HasChildrenComponent, ChildEntityGroupSystem queues destruction of each listed
 * entity, then queues removal of the buffer, through the passed command buffer.
 */
using JacksonDunstan.NativeCollections;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Jobs;

namespace Oblelin.Engine.GeneralECS.Common
{
	public struct ChildEntityGroup : ISystemStateBufferElementData
	{
		public Entity Value;

		public static implicit operator  ChildEntityGroup(Entity entity)
		{
			return new ChildEntityGroup {Value = entity};
		}

		public static implicit operator Entity(ChildEntityGroup group)
		{
			return group.Value;
		}
	}

	public class ChildEntityGroupSystem : MainThreadSystemBase
	{
		protected override void OnUpdate(EntityCommandBuffer ecb)
		{
			Entities
				.WithNone<HasChildrenComponent>()
				.ForEach((Entity entity, ref DynamicBuffer<ChildEntityGroup> children) =>
				{
					for (int i = 0; i < children.Length; i++)
					{
						ecb.DestroyEntity(children[i]);
					}
					
					// Removing the buffer stops the owner from matching the query again. Because
					// the buffer is system-state data, a destroyed owner lingers until it is
					// removed.
					ecb.RemoveComponent<ChildEntityGroup>(entity);
				}).Run();
		}
	}
}
