/*
 * Runs the fishing screen: the back button cancels fishing and a bait trigger shows an interaction
 * prompt, but both act only once the fishing drone has arrived. The drone and its navigation logic
 * are looked up by tag each time the screen is enabled, so an object tagged FishingDrone must
 * exist then. A coroutine hides the prompt again after the fish's catch time.
 */
using System.Collections;
using Oblelin.Game.Fishing;
using UnityEngine;
using Oblelin.Engine.UI;
using Oblelin.Engine.Events;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// UI for the Fishing Screen.
    /// </summary>
    public class FishingUI : UIScreen
    {
        [SerializeField] private OblelinButton m_backButton = null;
        [SerializeField] private GameObject m_interactionPrompt = null;
        private GameObject m_fishingDrone;
        private FishingDroneNavigationLogic m_fishingDroneNavigationLogic;
        #region MonoBehaviour Lifecycle
        
        private void OnEnable()
        {
            m_backButton.OnClick.AddListener(OnBackButtonClicked);
            // The listener is added on enable and removed on disable, so bait events are handled
            // only while the screen is active.
            EventBus.AddListener<FishLogic>(FishingEvents.BAIT_TRIGGERED, OnBaitTriggered);
            m_fishingDrone = GameObject.FindGameObjectWithTag("FishingDrone");
            m_fishingDroneNavigationLogic = m_fishingDrone.GetComponent<FishingDroneNavigationLogic>();
        }

        private void OnDisable()
        {
            m_backButton.OnClick.RemoveListener(OnBackButtonClicked);
            EventBus.RemoveListener<FishLogic>(FishingEvents.BAIT_TRIGGERED, OnBaitTriggered);
        }

        #endregion

        protected override void OnOpen()
        {
            base.OnOpen();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        /// <summary>
        /// The body is empty and makes no base call, so the base cancel handling is skipped on this
        /// screen.
        /// </summary>
        protected override void OnCancel()
        {
        }

        private void OnBackButtonClicked()
        {
            if (m_fishingDroneNavigationLogic.HasArrived())
            {
                EventBus.Dispatch(FishingEvents.CANCEL_FISHING);
            }
        }

        private void OnBaitTriggered(FishLogic fishLogic)
        {
            if (m_fishingDroneNavigationLogic.HasArrived())
            {
                m_interactionPrompt.SetActive(true);
                // Each trigger starts its own countdown, so when triggers overlap, the earliest
                // one to finish hides the prompt.
                StartCoroutine(InteractionPromptCountdown(fishLogic.GetCatchTime()));
            }
        }

        IEnumerator InteractionPromptCountdown(float countdown)
        {
            // WaitForSeconds uses scaled time, so pausing the game also pauses the countdown.
            yield return new WaitForSeconds(countdown);
            m_interactionPrompt.SetActive(false);
        }
    }
}
