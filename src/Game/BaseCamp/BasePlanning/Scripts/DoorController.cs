/*
 * Opens and closes a building's door animators when colliders on the trigger layers enter or leave
 * its triggers, and posts Wwise open and close events. m_collideWith tracks who is inside. The
 * first entry opens the door, and the last exit starts a short delayed close, which any new entry
 * during the delay cancels. Trigger handlers and the zone-loaded listener last from Awake to
 * OnDestroy. The building-removed and relocate listeners are active only while the component is
 * enabled. Init stores the building entity so that those events for other buildings are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.BaseCamp.BasePlanning.Scripts
{
    public class DoorController : MonoBehaviour, IEntityRefHandler
    {
        [SerializeField]
        private Animator[] m_animators;
        [SerializeField]
        private LayerMask m_triggerLayer;
        [SerializeField]
        private TriggerCallback[] m_triggers;
        
        // Wwise Sound Events
        [SerializeField]
        private AK.Wwise.Event m_doorOpenSound;
        [SerializeField]
        private AK.Wwise.Event m_doorCloseSound;

        /// <summary>
        /// A collider destroyed while inside stays in the list as a null entry until Update removes
        /// it.
        /// </summary>
        private List<Collider> m_collideWith = new List<Collider>();
        private Entity m_entity;
        private Coroutine m_exitCoroutine;
        /// <summary>
        /// Seconds to wait after the last collider leaves before the door closes.
        /// </summary>
        private const float EXIT_DELAY = 0.3f;

        /// <summary>
        /// Starts false and gates PlaySound. It turns true when a zone finishes loading, or on
        /// enable when no zone is loading.
        /// </summary>
        private bool m_playSound; //To avoid playing on log

        void Awake()
        {
            foreach (TriggerCallback triggerCallback in m_triggers)
            {
                triggerCallback.OnEnter += OnEnterTrigger;
                triggerCallback.OnExit += OnExitTrigger;
            }
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        private void OnZoneLoaded(Zone zone)
        {
            m_playSound = true; //Can only play sounds after a zone is loaded (to avoid playing it on initial spawn)
        }

        private void OnEnable()
        {
            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, OnBuildingRemoved);

            // A door enabled outside zone loading, such as one placed during play, may play sounds
            // at once; otherwise it waits for ON_AFTER_ZONE_LOAD.
            if (Singleton<ZoneManager>.Instance != null && !Singleton<ZoneManager>.Instance.IsLoading)
            {
                m_playSound = true;
            }
        }
        
        private void OnDisable()
        {
            EventBus.RemoveListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, OnBuildingRemoved);
        }

        private void OnDestroy()        
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);

            foreach (TriggerCallback triggerCallback in m_triggers)
            {
                triggerCallback.OnEnter -= OnEnterTrigger;
                triggerCallback.OnExit -= OnExitTrigger;
            }
        }

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entity = entity;
        }

        /// <summary>
        /// Hashed once so SetBool does not have to look up the parameter by name on every call.
        /// </summary>
        private static readonly int IS_OPEN = Animator.StringToHash("IS_OPEN");

        // Update is called once per frame
        private void Update()
        {
            // Nothing to check while the door is already empty.
            if (m_collideWith.Count == 0)
                return;
            // Destroyed Unity objects compare equal to null. If the last collider inside is
            // destroyed instead of leaving, the door closes here at once, with no exit delay.
            m_collideWith.RemoveAll(x => x == null);//IF the collider was remove then update
            if (m_collideWith.Count == 0)
            {
                ToggleDoorAnim(false);
                PlaySound(false);
            }
        }

        private void OnEnterTrigger(Collider collider)
        {
            // Colliders that fail the layer check are ignored by both handlers, so they never open
            // or hold the door.
            if (!m_triggerLayer.HasFlag(collider.gameObject.layer))
                return;

            // Opens only on the change from empty, so a second collider entering does not replay
            // the animation or sound.
            if (m_collideWith.Count == 0)
            {
                ToggleDoorAnim(true);
                PlaySound(true);
            }

            m_collideWith.Add(collider);

            // A collider entering during the close delay stops the pending close, so the door
            // stays open.
            if (m_exitCoroutine != null)
                StopCoroutine(m_exitCoroutine);
        }

        private void OnExitTrigger(Collider collider)
        {
            if (!m_triggerLayer.HasFlag(collider.gameObject.layer))
                return;

            // Removing a collider that was never added changes nothing, so the count stays
            // correct.
            m_collideWith.Remove(collider);

            if (m_collideWith.Count == 0)
            {
                // Restarts the delay instead of running two close coroutines.
                if (m_exitCoroutine != null)
                    StopCoroutine(m_exitCoroutine);

                m_exitCoroutine = StartCoroutine(ExitDelay());
            }
        }

        private void ToggleDoorAnim(bool isOpen)
        {
            foreach (Animator animator in m_animators)
            {
                // Null slots in the animator array are skipped.
                if (animator != null)
                    animator.SetBool(IS_OPEN, isOpen);
            }
        }

        private void PlaySound(bool isOpen)
        {
            if (!m_playSound) //If we are spawning dont play sounds
                return;
            
            (isOpen ? m_doorOpenSound : m_doorCloseSound).Post(gameObject);
        }

        private void OnBuildingRemoved(Entity building)
        {
            if (m_entity != building)
                return;

            // Iterates over a copy because OnExitTrigger removes from m_collideWith. Each exit
            // goes through the normal path, so the last one starts the delayed close. Clear then
            // drops any remaining null entries.
            foreach (Collider collider in new List<Collider>(m_collideWith))
            {
                if (collider == null)
                    continue;

                OnExitTrigger(collider);
            }

            m_collideWith.Clear();
        }

        private IEnumerator ExitDelay()
        {
            // WaitForSeconds runs on scaled game time.
            yield return new WaitForSeconds(EXIT_DELAY);

            ToggleDoorAnim(false);
            PlaySound(false);
        }
    }
}
