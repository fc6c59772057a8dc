/*
 * A modal window widget that switches between taking input and a touch-to-wake state, and plays
 * show and hide sounds. SetInteractable moves the content group and the wake button in opposite
 * directions; a click on the wake button raises OnWindowGetTouched. Each sound comes from the
 * window's own serialized event when its override flag is set, otherwise from the one its
 * container passed through the setters.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public abstract class UIModalWindow : UIWidget
    {

        [SerializeField]
        private Button      m_awakeTouchButton;
        [SerializeField]
        private CanvasGroup m_contentCanvasGroup;

        /// <summary>
        /// Set by the container; used only while the matching override flag is off.
        /// </summary>
        private AK.Wwise.Event m_containerWindowShowSfx;
        private AK.Wwise.Event m_containerWindowHideSfx;

        [SerializeField]
        private bool          m_overrideWindowShowSfx;
        [SerializeField]
        private AK.Wwise.Event m_windowShowSfx;
        [SerializeField]
        private bool          m_overrideWindowHideSfx;
        [SerializeField]
        private AK.Wwise.Event m_windowHideSfx;

        public event Action<UIModalWindow> OnWindowGetTouched;

        public void SetInteractable(bool interactable)
        {
            m_contentCanvasGroup.interactable = interactable;
            m_contentCanvasGroup.blocksRaycasts = interactable;
            // The wake button takes clicks only while the content does not, so a touch on an
            // inactive window reaches it.
            m_awakeTouchButton.interactable = !interactable;
        }

        public void RemoveWinodw()
        {
            ModalWindowContainer.RemoveWindowFromCurrentContainer(this);
        }

        public void RemoveWindowInstant()
        {
            ModalWindowContainer.RemoveWindowFromCurrentContainer(this, instant: true);
        }

        private void NotifyWindowTouched()
        {
            OnWindowGetTouched?.Invoke(this);
        }

        /// <summary>
        /// The listener exists only while the window is enabled, so re-enabling does not add it
        /// twice.
        /// </summary>
        private void OnEnable()
        {
            m_awakeTouchButton.onClick.AddListener(NotifyWindowTouched);
        }

        private void OnDisable()
        {
            m_awakeTouchButton.onClick.RemoveListener(NotifyWindowTouched);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            PlayWindowShowSfx();
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            PlayWindowHideSfx();
        }

        public void SetContainerWindowShowSfx(AK.Wwise.Event sfx)
        {
            m_containerWindowShowSfx = sfx;
        }

        public void SetContainerWindowHideSfx(AK.Wwise.Event sfx)
        {
            m_containerWindowHideSfx = sfx;
        }


        public void PlayWindowShowSfx()
        {
            (m_overrideWindowShowSfx ? m_windowShowSfx : m_containerWindowShowSfx).Post(this.gameObject);
        }

        public void PlayWindowHideSfx()
        {
            (m_overrideWindowHideSfx ? m_windowHideSfx : m_containerWindowHideSfx).Post(this.gameObject);
        }
    }
}
