/*
 * Plays the sibling PlayableDirector as a cinematic, started either by calling Play or by a
 * PLAY_CINEMATIC event whose ID matches m_cinematicID. A coroutine run through CoroutineManager
 * starts the director, runs the start hooks, and polls each frame until the timeline is within one
 * frame of its end, then runs the finish hooks. The two hooks mirror each other: input is set to
 * UI-only and back, enemies are disabled and re-enabled, and the Started or Finished actions are
 * executed. Finishing also dispatches CINEMATIC_FINISHED with this component's ID.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.CameraSettings;
using Oblelin.Game.Input;
using I2.Loc;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace Oblelin.Game.Cinematic
{
    /// <summary>
    /// 基于已有项目Cinematic
    /// </summary>
    [RequireComponent(typeof(PlayableDirector))]
    public class CinematicLogic : MonoBehaviour
    {
        /// <summary>
        /// Inspector list; Awake copies it into m_cinematicActionMap, keeping only the first entry
        /// of each event type, so later duplicates are ignored.
        /// </summary>
        [SerializeField]
        private List<CinematicAction> m_cinematicActions = new List<CinematicAction>();
        private Dictionary<CinematicEventType, CinematicAction> m_cinematicActionMap = new Dictionary<CinematicEventType, CinematicAction>();

        [SerializeField]
        private CinematicID m_cinematicID;

        private PlayableDirector m_playableDirector;
        public PlayableDirector PlayableDirector => m_playableDirector;

        [SerializeField]
        private bool m_disablePlayerInput = true;

        [SerializeField]
        private bool m_stopEnemiesAttacking;

        private void Awake()
        {
            foreach(var cinematicAction in m_cinematicActions)
            {
                var cinematicEventType = cinematicAction.GetCinematicEventType();
                if(!m_cinematicActionMap.ContainsKey(cinematicEventType))
                {
                    m_cinematicActionMap.Add(cinematicEventType, cinematicAction);
                }
            }

            m_playableDirector = GetComponent<PlayableDirector>();
            // Added in Awake and removed in OnDestroy, so the listener lives as long as the
            // component, even while it is disabled.
            EventBus.AddListener<CinematicID>(CinematicEvents.PLAY_CINEMATIC, OnPlayCinematic);
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener<CinematicID>(CinematicEvents.PLAY_CINEMATIC, OnPlayCinematic);
        }

        private void OnPlayCinematic(CinematicID cinematicID)
        {
            if(cinematicID != m_cinematicID)
            {
                return;
            }

            CoroutineManager.Start(PlayCinematic());
        }

        /// <summary>
        /// Starts playback without the ID check that OnPlayCinematic applies.
        /// </summary>
        public void Play()
        {
            CoroutineManager.Start(PlayCinematic());
        }

        private IEnumerator PlayCinematic()
        {
            m_playableDirector.Play();
            OnCinematicStarted();

            // With duration 10 s and deltaTime 0.016 s, the wait ends once time reaches 9.984 s. A
            // destroyed director also ends the loop, and the finish hooks still run.
            while(m_playableDirector != null &&
                  m_playableDirector.time < m_playableDirector.duration - Time.deltaTime)
            {
                yield return null;
            }

            OnCinematicFinished();
        }

        private void OnCinematicStarted()
        {
            if(m_disablePlayerInput)
            {
                DisablePlayerInput();
            }

            if(m_stopEnemiesAttacking)
            {
                CombatManager.Instance.DisableEnemies();
            }

            ExecuteActions(CinematicEventType.Started);
        }

        private void OnCinematicFinished()
        {
            if(m_disablePlayerInput)
            {
                EnablePlayerInput();
            }
            if(m_stopEnemiesAttacking)
            {
                CombatManager.Instance.RenableEnemies();
            }

            ExecuteActions(CinematicEventType.Finished);
            
            EventBus.Dispatch(CinematicEvents.CINEMATIC_FINISHED, m_cinematicID);
        }

        private void EnablePlayerInput()
        {
            InputManager.Instance.SetOnlyUI(this, false);
        }

        private void DisablePlayerInput()
        {
            InputManager.Instance.SetOnlyUI(this, true);
        }

        /// <summary>
        /// Runs the action logics with this GameObject, then the action configs with its name; an
        /// event type with no configured entry does nothing.
        /// </summary>
        private void ExecuteActions(CinematicEventType cinematicEventType)
        {
            if(!m_cinematicActionMap.ContainsKey(cinematicEventType))
            {
                return;
            }

            ActionSystem.ExecuteActionLogics(gameObject, m_cinematicActionMap[cinematicEventType].GetActionLogics());
            ActionSystem.ExecuteActionConfigs(gameObject.name, m_cinematicActionMap[cinematicEventType].GetActionConfigs());
        }
    }
}
