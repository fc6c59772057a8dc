/*
 * Plays a Slate.Cutscene as a cinematic, started by Play or by a PLAY_CINEMATIC event with a
 * matching ID. The coroutine first hands this component to CutsceneLogic.Play as an ICutscene,
 * then plays the cutscene, runs the start hooks and polls each frame until currentTime is within
 * one frame of playTimeMax. Start and finish hooks switch input to UI-only and back, disable and
 * re-enable enemies and execute the Started or Finished actions; finishing also raises OnStop and
 * dispatches CINEMATIC_FINISHED.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.CameraSettings;
using Oblelin.Game.Cutscene;
using Oblelin.Game.Input;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.Cinematic
{
    public class SlateCinematicLogic : MonoBehaviour, ICutscene
    {
        public event Action OnStop;
        bool ICutscene.DisplayUI => false;
        
        [SerializeField]
        private List<CinematicAction> m_cinematicActions = new List<CinematicAction>();
        private Dictionary<CinematicEventType, CinematicAction> m_cinematicActionMap = new Dictionary<CinematicEventType, CinematicAction>();

        [SerializeField]
        private Slate.Cutscene m_cutscene;
        [SerializeField]
        private CinematicID m_cinematicID;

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

            // Whatever was assigned in the inspector is replaced by the Slate.Cutscene component
            // on this same GameObject.
            m_cutscene = GetComponent<Slate.Cutscene>();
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

        public void Play()
        {
            CoroutineManager.Start(PlayCinematic());
        }

        private IEnumerator PlayCinematic()
        {
            // CutsceneLogic receives this component as an ICutscene; its ICutscene.Play is empty,
            // so the real start is the m_cutscene.Play call that follows.
            CutsceneLogic.Play(this);
            m_cutscene.Play();
            OnCinematicStarted();

            // Ends one frame before playTimeMax, e.g. playTimeMax 8 s at deltaTime 0.02 s stops
            // waiting at 7.98 s; a destroyed cutscene also ends the loop.
            while(m_cutscene != null && m_cutscene.currentTime < m_cutscene.playTimeMax - Time.deltaTime)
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
            // OnStop subscribers are notified before the Finished actions run and before
            // CINEMATIC_FINISHED is dispatched.
            OnStop?.Invoke();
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

        private void ExecuteActions(CinematicEventType cinematicEventType)
        {
            if(!m_cinematicActionMap.ContainsKey(cinematicEventType))
            {
                return;
            }

            ActionSystem.ExecuteActionLogics(gameObject, m_cinematicActionMap[cinematicEventType].GetActionLogics());
            ActionSystem.ExecuteActionConfigs(gameObject.name, m_cinematicActionMap[cinematicEventType].GetActionConfigs());
        }

        /// <summary>
        /// Only stops the Slate cutscene; the finish hooks run from PlayCinematic's loop, not from
        /// here.
        /// </summary>
        public void Skip()
        {
            m_cutscene.Stop();
        }

        /// <summary>
        /// Empty explicit implementation: calling Play through ICutscene starts nothing; playback
        /// starts only via the public Play or the event.
        /// </summary>
        void ICutscene.Play() { }
    }
}
