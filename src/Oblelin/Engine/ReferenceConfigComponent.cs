/*
 * An entity config that gives an entity a fixed unique id plus the dead flag, the same pair
 * ReferenceManager adds for zone objects that have a ReferenceId.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Engine
{
	public class ReferenceConfigComponent : IEntityComponentConfig
	{
		[SerializeField]
		private UniqueId m_value;

		public void AddComponentData(EntityManager entityManager, Entity entity)
		{
			entityManager.AddComponentData(entity, new UniqueIdComponent
			{
				Value = m_value
			});
			entityManager.AddComponent<UniqueIdDeadFlagComponent>(entity);
		}
	}
}
