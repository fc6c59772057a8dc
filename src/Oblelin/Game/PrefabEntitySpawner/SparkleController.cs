/*
 * MonoBehaviour bound to a sparkle entity by Init; PickUp opens the linked lootbox, and once it
 * reports opened, the handler unsubscribes and tags the entity with SparkleCleanUpComponent for
 * SparkleCleanUpSystem to remove.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
	public class SparkleController : MonoBehaviour, IEntityRefHandler
	{
		[SerializeField] 
		private LootboxLogic m_lootboxLogic;
		
		public SparkleEntityConfig Config => ECS.GetConfig<SparkleEntityConfig>(m_entity);
		
		private Entity m_entity;

		public void Init(EntityManager entityManager, Entity entity)
		{
			m_entity = entity;
		}

		public void PickUp()
		{
			m_lootboxLogic.OnOpened += OnOpened;
			m_lootboxLogic.OpenLootbox();
		}

		private void OnOpened()
		{
			m_lootboxLogic.OnOpened -= OnOpened;
			ECS.Add<SparkleCleanUpComponent>(m_entity);
		}
	}
}
