/*
 * Runs a paged tutorial display. Each page sets the title, description and page counters, shows
 * either an image or a video, and publishes first-page and last-page states. Setting a config
 * subscribes to video preparation, both buttons and the Skip input action, then shows page 0.
 * Releasing it removes those subscriptions and stops the video. Skip advances like the next
 * button, and neither moves past the last page.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Game.Tutorials;
using I2.Loc;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
	public class TutorialPanelUI : DataReceiver<TutorialConfig>, Engine.UI.IUICustomEventProvider
	{
		private enum State
		{
			/// <summary>
			/// Custom events exposed through AdditionalEvents; both are dispatched as booleans on
			/// every page change.
			/// </summary>
			IsFirstPage = 1 << 20,
			IsLastPage = 1 << 21,
		}

		[SerializeField] private UIEventDispatcher m_dispatcher;
		[Header("Text Part")] [SerializeField] private TextTarget m_tutorialTitle;
		[SerializeField] private TextTarget m_tutorialDesc;
		[SerializeField] private TextTarget m_pageCount;
		[SerializeField] private TextTarget m_totalCount;
		[Header("Media Part")] [SerializeField] private VideoPlayerLogic m_tutorialVideo;
		[SerializeField] private Image m_tutorialImage;
		[Header("Buttons Part")] [SerializeField] private OblelinButton m_previousButton;
		[SerializeField] private OblelinButton m_nextButton;

		private System.Collections.Generic.IReadOnlyList<TutorialPageData> m_pages;
		private int m_currentIndex;

		public Type AdditionalEvents => typeof(State);
		public UIEventDispatcher LinkedDispatcher => m_dispatcher;

		protected override void OnDataSet(TutorialConfig data)
		{
			m_tutorialVideo.PrepareCompleted += OnPrepareCompleted;
			m_previousButton.OnClick.AddListener(OnPreviousButtonClicked);
			m_nextButton.OnClick.AddListener(OnNextButtonClicked);

			InputManager.UI.Skip.performed += OnSkip;

			m_currentIndex = 0;
			m_pages = Data.TutorialPageData;
			// The first page is shown instantly and later changes animate. The config needs at
			// least one page, since index 0 is read directly.
			ChangePage(0, true);
		}

		protected override void OnDataRelease(TutorialConfig data)
		{
			m_tutorialVideo.PrepareCompleted -= OnPrepareCompleted;
			m_tutorialVideo.Stop();

			m_previousButton.OnClick.RemoveListener(OnPreviousButtonClicked);
			m_nextButton.OnClick.RemoveListener(OnNextButtonClicked);

			InputManager.UI.Skip.performed -= OnSkip;
		}

		private void OnSkip(InputAction.CallbackContext _)
		{
			OnNextButtonClicked();
		}

		private void ChangePage(int nextIndex, bool instant)
		{
			m_currentIndex = nextIndex;
			var pageData = m_pages[nextIndex];

			m_tutorialTitle.Set(pageData.Title);
			m_tutorialDesc.Set(pageData.Description);
			m_pageCount.Set(nextIndex + 1);
			m_totalCount.Set(m_pages.Count);

			// Stopping first keeps a previous page's video from playing on after a switch to an
			// image page.
			m_tutorialVideo.Stop();
			bool isVideo = pageData.MediaType == TutorialPageData.TutorialMediaType.Video;
			m_tutorialImage.gameObject.SetActive(!isVideo);
			m_tutorialVideo.gameObject.SetActive(isVideo);
			if (isVideo)
			{
				m_tutorialVideo.Stream = pageData.VideoStream;
				DelayPrepare();
			}
			else
			{
				SetTutorialImage(pageData);
			}
			// In a one-page tutorial, IsFirstPage and IsLastPage are both true.
			m_dispatcher.Dispatch(State.IsLastPage, nextIndex == m_pages.Count - 1, instant);
			m_dispatcher.Dispatch(State.IsFirstPage, nextIndex == 0, instant);
		}

		private void SetTutorialImage(TutorialPageData data)
		{
			// Without localized images the default image is used. If localized images exist but
			// none matches the current language, the previous sprite stays.
			if (data.LocalizedImages.Count == 0)
			{
				m_tutorialImage.sprite = data.Image;
				return;
			}

			foreach (var localized in data.LocalizedImages)
			{
				if (localized.LanguageCode == LocalizationManager.CurrentLanguageCode)
				{
					m_tutorialImage.sprite = localized.Image;
					return;
				}
			}
		}

		private void OnPrepareCompleted(VideoPlayerLogic videoPlayerLogic)
		{
			videoPlayerLogic.Play();
		}

		private async void DelayPrepare()
		{
			// Yielding defers Prepare until after ChangePage returns and the video object is
			// active; OnPrepareCompleted then starts playback.
			await Task.Yield();
			m_tutorialVideo.Prepare();
		}

		#region => UI Binding.

		public void OnPreviousButtonClicked()
		{
			if (m_currentIndex <= 0)
				return;

			ChangePage(m_currentIndex - 1, false);
		}

		public void OnNextButtonClicked()
		{
			if (m_currentIndex == m_pages.Count - 1)
				return;

			ChangePage(m_currentIndex + 1, false);
		}

		#endregion
	}
}
