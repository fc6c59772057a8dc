/*
 * Resolves the shared unique id to a game object and stores its transform; the task fails when the
 * id does not resolve.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GetReferencedTransform : Action
	{
		[SerializeField, Reference] private SharedUniqueId                    m_uniqueId;
		[SerializeField] private           BehaviorDesigner.Runtime.SharedTransform m_transform;

		public override TaskStatus OnUpdate()
		{
			if (m_uniqueId.Value.TryGetGameObject(out var go))
			{
				m_transform.Value = go.transform;
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
