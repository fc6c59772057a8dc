/*
 * Copies an entity's LocalToWorld position and rotation onto its GameObject Transform once. It
 * then removes the marker tag so the entity leaves the query.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Transform
{
	public struct StaticTransformComponent : IComponentData
	{
	}

	/// <summary>
	/// Running after TransformSystemGroup means LocalToWorld holds this frame's computed values.
	/// </summary>
	[UpdateAfter(typeof(TransformSystemGroup))]
	public class StaticTransformSystem : MainThreadSystemBase
	{
		protected override void OnUpdate(EntityCommandBuffer ecb)
		{
			Entities.WithAll<StaticTransformComponent>().WithoutBurst().ForEach(
				(Entity               entity
					, UnityEngine.Transform transform, in LocalToWorld localToWorld, in StaticTransformComponent staticTransformComponent) =>
				{
					transform.position = localToWorld.Position;
					transform.rotation = localToWorld.Rotation;
					ecb.RemoveComponent<StaticTransformComponent>(entity);
				}).Run();
		}
	}
}
