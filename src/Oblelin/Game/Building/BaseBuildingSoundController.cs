/*
 * Plays a building's activate and deactivate Wwise events on its GameObject. Subclasses judge
 * whether it should sound in CheckActiveState and the two handlers, then pass the answer to
 * SetState, which keeps a flag and posts only when that flag changes. CheckActiveState runs on
 * Start, on Init and when the world map closes. Opening the map or disabling the component clears
 * the flag.
 */
using AK.Wwise;

namespace Oblelin.Game.Building
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Engine.UI;
    using Unity.Entities;
    using UnityEngine;

    public abstract class BaseBuildingSoundController: MonoBehaviour, IEntityRefHandler
    {
        [SerializeField]
        private AK.Wwise.Event m_activateSoundEvent;

        [SerializeField]
        private AK.Wwise.Event m_deactiveSoundEvent;

        private Entity m_buildingEntity;
        private bool   m_state;

        protected Entity BuildingEntity => m_buildingEntity;
        
        protected abstract void CheckActiveState();
        protected abstract void OnActivated();
        protected abstract void OnDeactivated();
        
        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Building events are subscribed through WithContext(gameObject), while world-map events
        /// are subscribed globally. OnDisable must remove the same four pairs.
        /// </summary>
        protected void OnEnable()
        {
            EventBus.WithContext(gameObject).AddListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActivated);
            EventBus.WithContext(gameObject).AddListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnDeactivated);
            
            EventBus.AddListener(UIEvents.OPEN_WORLDMAP, OnOpenWorldMap);
            EventBus.AddListener(UIEvents.CLOSE_WORLDMAP, CheckActiveState);
        }

        void Start()
        {
            CheckActiveState();
        }

        protected void OnDisable()
        {
            EventBus.WithContext(gameObject).RemoveListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActivated);
            EventBus.WithContext(gameObject).RemoveListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnDeactivated);
            
            EventBus.RemoveListener(UIEvents.OPEN_WORLDMAP, OnOpenWorldMap);
            EventBus.RemoveListener(UIEvents.CLOSE_WORLDMAP, CheckActiveState);
            
            m_deactiveSoundEvent.Post(gameObject);
            m_state = false;
        }

        /// <summary>
        /// Clears the flag without posting the deactivate event. When the map later closes and
        /// CheckActiveState reports true, SetState sees a change and posts activation again.
        /// </summary>
        private void OnOpenWorldMap()
        {
            m_state = false;
            m_activateSoundEvent.Stop(gameObject);
        }

        public void Init(EntityManager        entityManager,
                         Entity               entity)
        {
            m_buildingEntity = entity;
            CheckActiveState();
        }

        protected void SetState(bool active)
        {
            // Repeated states post nothing: two SetState(true) calls in a row post the activate
            // event once.
            if (m_state == active) return;

            m_state = active;

            var soundEvent = active ? m_activateSoundEvent : m_deactiveSoundEvent;
            soundEvent.Post(gameObject);
        }
    }
}
