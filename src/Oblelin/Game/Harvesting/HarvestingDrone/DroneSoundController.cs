/*
 * Posts Wwise sound events on the drone's GameObject when harvest interactions start and end. It
 * subscribes to the harvest start and end events in OnEnable and unsubscribes in OnDisable. If it
 * is disabled while m_isCurrentlyMoving is true, it also posts the stop-flying event. Init stores
 * the entity and EntityManager it is paired with.
 */
using AK.Wwise;
using Oblelin.Engine.Events;
using Game.Harvesting.Scripts;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.Destructibles;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.Harvesting.HarvestingDrone
{
    public class DroneSoundController : MonoBehaviour, IEntityRefHandler
    {
        /// <summary>
        /// Wwise events assigned in the Inspector. Each is posted with this GameObject as the
        /// emitter.
        /// </summary>
        [SerializeField] private Event m_playFlyingSoundEvent;
        [SerializeField] private Event m_stopFlyingSoundEvent;
        [SerializeField] private Event m_collectingFocusSoundEvent;
        [SerializeField] private Event m_collectingLoopSoundEvent;
        [SerializeField] private Event m_collectingDoneSoundEvent;
        [SerializeField] private Event m_resourcesCollectedSoundEvent;

        /// <summary>
        /// Set only through Init.
        /// </summary>
        private Entity m_entity;
        private EntityManager m_entityManager;
        
        private bool m_isCurrentlyMoving;
        
        private const float SPEED_THRESHOLD = 1f;

        private void OnEnable()
        {
            // The handlers do not look at the event data, so every enabled controller posts its
            // sound on each harvest start or end, whichever harvest it belongs to.
            EventBus.AddListener<HarvestStartData>(HarvesterEvents.HARVEST_INTERACTION_START, OnHarvestingStarted);
            EventBus.AddListener<HarvestFinishedData>(HarvesterEvents.HARVEST_INTERACTION_END, OnHarvestingFinished);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<HarvestStartData>(HarvesterEvents.HARVEST_INTERACTION_START, OnHarvestingStarted);
            EventBus.RemoveListener<HarvestFinishedData>(HarvesterEvents.HARVEST_INTERACTION_END, OnHarvestingFinished);
            
            // Stops the flying sound when the component is disabled while moving, so the sound is
            // not left running.
            if (m_isCurrentlyMoving)
                m_stopFlyingSoundEvent.Post(gameObject);
        }

        private void Update()
        {
        }

        private void OnHarvestingStarted(HarvestStartData data)
        {
            m_collectingLoopSoundEvent.Post(gameObject);
        }
        
        private void OnHarvestingFinished(HarvestFinishedData data)
        {
            m_collectingDoneSoundEvent.Post(gameObject);
        }

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entity = entity;
            m_entityManager = entityManager;
        }
        
        
    }
}
