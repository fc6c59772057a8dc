/*
 * Shows one of two sets of GameObjects depending on whether a building entity carries
 * BuildingActiveComponent. The state is read from the entity when Init runs and on each enable.
 * After that it follows the activated and deactivated events dispatched on this GameObject's
 * EventBus context, without reading the entity again.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building
{
	/// <summary>
	/// Switching GameObject depending on whether or not the building is active.
	/// </summary>
	public class BuildingActiveStateSwitcher : 
		MonoBehaviour, IEntityRefHandler
	{
		[SerializeField] 
		private GameObject[] m_showOnActive;
		[SerializeField] 
		private GameObject[] m_showOnInactive;
		
		/// <summary>
		/// Building entity whose BuildingActiveComponent is checked by ShowActiveState; it is set
		/// only by Init.
		/// </summary>
		private Entity m_buildingEntity;


		protected void OnEnable()
		{
			// Listeners are bound to this GameObject's context, so only events dispatched with it
			// as context arrive here; OnDisable removes the same pair.
			EventBus.WithContext(gameObject)
				.AddListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActivated);
			EventBus.WithContext(gameObject)
				.AddListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnDeactivated);

			ShowActiveState();
		}


		protected void OnDisable()
		{
			EventBus.WithContext(gameObject)
				.RemoveListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActivated);
			EventBus.WithContext(gameObject)
				.RemoveListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnDeactivated);
		}


		public void Init(EntityManager entityManager, Entity entity)
		{
			m_buildingEntity = entity;
			ShowActiveState();
		}


		public void ShowActiveState()
		{
			bool isActive = ECS.Has<BuildingActiveComponent>(m_buildingEntity);
			SetState(isActive);
		}

		/// <summary>
		/// Hides both sets at once, unlike SetState, which always leaves exactly one set shown.
		/// </summary>
		public void HideActiveState()
		{
			foreach (GameObject go in m_showOnActive)
				go.SetActive(false);
        	
			foreach (GameObject go in m_showOnInactive)
				go.SetActive(false);
		}


		private void OnActivated()
		{
			SetState(true);
		}


		private void OnDeactivated()
		{
			SetState(false);
		}


		/// <summary>
		/// For example, true shows every m_showOnActive object and hides every m_showOnInactive
		/// object, and false does the reverse.
		/// </summary>
		private void SetState(bool active)
		{
			foreach (GameObject go in m_showOnActive)
				go.SetActive(active);
        	
			foreach (GameObject go in m_showOnInactive)
				go.SetActive(!active);
		}
	}
}
