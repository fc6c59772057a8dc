/*
 * Ties a damageable to an ECS entity: once damage leaves it dead, the entity is destroyed and the
 * pathfinding system is told that a building changed, exactly once.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI.Pathfinding;
using Unity.Entities;

namespace Oblelin.Game.AI {

	public class BuildingDamageable : BaseDamageable, IEntityRefHandler
	{

		private Entity m_entity;
		private EntityManager m_entityManager;
		private bool m_destroyed;

		/// <summary>
		/// Must run before any lethal Damage call, since Damage destroys whatever entity is stored
		/// here.
		/// </summary>
		public void Init(EntityManager entityManager, Entity entity)
		{
			m_entity = entity;
			m_entityManager = entityManager;
		}

		public override float Damage(float damage)
		{
			var actualDamage = base.Damage(damage);
			if (IsDead && !m_destroyed)
			{
				m_entityManager.DestroyEntity(m_entity);
				PathfindingSystem.BuildingChanged();
				// Later hits on a dead building skip the destroy and pathfinding notice.
				m_destroyed = true;
			}
			return actualDamage;
		}
	}
}
