/*
 * Paged tutorial screen: Setup takes the list of pages and shows the first one, and the next and
 * previous buttons step through the rest. Each page fills the title, the description, an n/total
 * counter, and either an image or a video. First-page and last-page flags go to the dispatcher as
 * custom states. While the screen is enabled, Time.timeScale is 0 unless a cutscene is active, and
 * disabling sets it back to 1 in every case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using I2.Loc;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Oblelin.Game.Cutscene;

namespace Oblelin.Game.UI
{
    public class TutorialScreenUI : UIScreen,
                                    IUICustomEventProvider
    {
        enum State
        {
            IsFirstPage = 1 << 20,
            IsLastPage  = 1 << 21,
        }

        [SerializeField] Localize m_tutorialTitle;
        [SerializeField] Localize m_tutorialDesc;
        [SerializeField] TMP_Text m_pageCount;
        [SerializeField] Color m_totalPageColor;

        [SerializeField] VideoPlayerLogic m_tutorialVideo;
        [SerializeField] Image m_tutorialImage;

        IReadOnlyList<TutorialPageData> m_pages;
        int m_currentIndex;

        public Type AdditionalEvents => typeof(State);

        void OnEnable()
        {
            if (!CutsceneLogic.HasActiveCutscenes)
                Time.timeScale = 0;

            m_tutorialVideo.PrepareCompleted += OnPrepareCompleted;
        }

        void OnDisable()
        {
            Time.timeScale = 1;
            m_tutorialVideo.PrepareCompleted -= OnPrepareCompleted;
            m_tutorialVideo.Stop();
        }

        public void Setup(IReadOnlyList<TutorialPageData> pages)
        {
            // The list must not be empty, because ChangePage(0) indexes it directly.
            m_currentIndex = 0;
            m_pages = pages;
            ChangePage(0, true);
        }

        protected override void RegisterShortcuts()
        {
            AddShortcut(InputManager.UI.Skip, OnNextButtonClicked);
        }

        void ChangePage(int nextIndex, bool instant)
        {
            m_currentIndex = nextIndex;

            TutorialPageData page = m_pages[nextIndex];
            m_tutorialTitle.SetLocalizedString(page.Title);
            m_tutorialDesc.SetLocalizedString(page.Description);
            // The total is wrapped in a TextMeshPro colour tag; on index 2 of 5 with white, the
            // text reads 3/<#FFFFFFFF>5.
            m_pageCount.text = $"{nextIndex + 1}/<#{ColorUtility.ToHtmlStringRGBA(m_totalPageColor)}>{m_pages.Count}";

            // Show and setup media
            m_tutorialVideo.Stop();

            bool isVideo = page.MediaType == TutorialPageData.TutorialMediaType.Video;
            m_tutorialImage.gameObject.SetActive(!isVideo);
            m_tutorialVideo.gameObject.SetActive(isVideo);

            if (isVideo)
            {
                m_tutorialVideo.Stream = page.VideoStream;
                // Prepare is deferred with Task.Yield rather than called here, and
                // OnPrepareCompleted starts playback once preparation is done.
                DelayPrepare();
            }
            else
                SetTutorialImage(page);

            // Dispatch states.
            m_dispatcher.Dispatch((UIEventMask)State.IsLastPage, nextIndex == m_pages.Count - 1, instant);
            // With a single page, both IsLastPage and IsFirstPage are dispatched as true.
            m_dispatcher.Dispatch((UIEventMask)State.IsFirstPage, nextIndex == 0, instant);
        }

        /// <summary>
        /// The default Image is used only when there are no localized images. Otherwise the first
        /// entry matching the current I2 language code wins, and if none matches, the previous
        /// page's sprite stays.
        /// </summary>
        void SetTutorialImage(TutorialPageData data)
        {
            if (data.LocalizedImages.Count == 0)
                m_tutorialImage.sprite = data.Image;
            else
            {
                foreach (TutorialPageData.LocalizedImage localizedImage in data.LocalizedImages)
                {
                    if (localizedImage.LanguageCode == LocalizationManager.CurrentLanguageCode)
                    {
                        m_tutorialImage.sprite = localizedImage.Image;
                        return;
                    }
                }
            }
        }

        public void OnNextButtonClicked()
        {
            // On the last page, Next and the Skip shortcut close the screen instead of advancing.
            if (m_currentIndex == m_pages.Count - 1)
            {
                CloseScreen();
                return;
            }

            ChangePage(m_currentIndex + 1, false);
        }

        public void OnDontShowAgainClick(bool shouldShow)
        {
            // Stores the inverse of the toggle value: passing true sets ShowPopOutTutorial to
            // false.
            GameData.Instance.ShowPopOutTutorial = !shouldShow;
        }

        public void OnPreviousButtonClicked()
        {
            if (m_currentIndex > 0)
                ChangePage(m_currentIndex - 1, false);
        }

        /// <summary>
        /// Cancel input is ignored here, so it does not close the screen.
        /// </summary>
        protected override void OnCancel() {}

        void OnPrepareCompleted(VideoPlayerLogic videoPlayerLogic)
        {
            videoPlayerLogic.Play();
        }

        async void DelayPrepare()
        {
            await Task.Yield();
            m_tutorialVideo.Prepare();
        }
    }
}
