/*
 * Moves a GameObject's CharacterController body to its entity's LocalToWorld position and rotation
 * one time. It then removes the marker tag so the move is not repeated.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Transform
{
	public struct WarpControllerComponent : IComponentData
	{
	}

	[UpdateAfter(typeof(TransformSystemGroup))]
	public class WarpControllerSystem : MainThreadSystemBase
	{
		protected override void OnUpdate(EntityCommandBuffer ecb)
		{
			Entities.WithAll<WarpControllerComponent>().WithoutBurst().ForEach(
				(Entity               entity
					, UnityEngine.Transform transform, in LocalToWorld localToWorld) =>
				{
					var controller = transform.GetComponent<CharacterController>();
					
					// An enabled CharacterController can override a direct position write. It is
					// therefore disabled around the move and re-enabled right after.
					controller.enabled = false;
					
					transform.position = localToWorld.Position;
					transform.rotation = localToWorld.Rotation;
					
					controller.enabled = true;
					ecb.RemoveComponent<WarpControllerComponent>(entity);
				}).Run();
		}
	}
}
