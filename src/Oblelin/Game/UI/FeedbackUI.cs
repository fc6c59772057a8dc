/*
 * Runs the feedback screen. When shown it captures a screenshot, pauses the game and its audio,
 * and collects a mood and a free-text description. Choosing a mood or pressing submit uploads the
 * screenshot, mood and text as a multipart form, but only when FeedbackForward last found the
 * external endpoint reachable. It then dispatches a Backward notification, stamps LastSubmit and
 * closes. The static fields are shared with FeedbackForward and FeedbackNotification: LastSubmit
 * and SUBMIT_TIME drive the cooldown, CurrentNetworkType gates uploads, and the two flags limit
 * notifications. Disabling removes the show-time listeners, resets the message and restores time.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Input;

namespace Oblelin.Game.UI
{
    public class FeedbackUI : UIScreen, IUICustomEventProvider
    {
        [SerializeField] private TMP_InputField m_feedbackDescription;
        [SerializeField] private TextTarget m_characterCount;
        [SerializeField] private TextTarget m_characterLimit;
        [SerializeField] private TMP_Text   m_characterText;
        /// <summary>
        /// This value is shown to the player as the limit. The limit event itself compares against
        /// the input field's own characterLimit.
        /// </summary>
        private const int CHARACTER_LIMIT = 200;
        [SerializeField] private OblelinButton m_submitButton;
        [SerializeField] private OblelinButton m_happyButton;
        [SerializeField] private OblelinButton m_unhappyButton;
        [SerializeField] private OblelinButton m_neutralButton;
        [SerializeField] private OblelinButton m_exitButton;
        [SerializeField] private RawImage m_screenshotImage;
        [SerializeField] private RectTransform m_screenshotTransform;
        [SerializeField] private RawImage m_backgroundScreenshotImage;
        [SerializeField] private AK.Wwise.Event m_sfxPauseEvent = null;
        [SerializeField] private AK.Wwise.Event m_sfxResumeEvent = null;
        private SentMessage m_sentMessage = new SentMessage();
        private Texture2D m_screenshot;
        /// <summary>
        /// Cooldown in seconds between submits, measured in unscaled time.
        /// </summary>
        public const float SUBMIT_TIME = 60;
        /// <summary>
        /// Starting at minus the cooldown makes the check pass from the first moment: at time 0, 0
        /// - (-60) = 60, which meets the limit.
        /// </summary>
        public static float LastSubmit { get; set; } = -SUBMIT_TIME;
        public static float LastForwardCheck { get; set; } = -20f;
        public static NetworkConnectionType CurrentNetworkType = NetworkConnectionType.Default;
        private const string ExternalNet = "http://feedback.example/receive";
        /// <summary>
        /// Cleared by FeedbackNotification after its countdown or forward widget hides.
        /// </summary>
        public static bool m_isSubmitNotificationInvokedTwiceInProcess = false;
        /// <summary>
        /// Cleared by FeedbackNotification after the submit confirmation widget hides.
        /// </summary>
        public static bool m_isNotificationInvokedTwiceInProcess = false;
        
        /// <summary>
        /// Gets the event collection.
        /// </summary>
        public System.Type AdditionalEvents => _additionalEvents;
        private static readonly System.Type _additionalEvents = typeof(AdditionalUIState);

        /// <summary>
        /// Additional <see cref="UIEventDispatcher"/> event state.
        /// </summary>
        private enum AdditionalUIState
        {
            CharacterReachLimit = 1 << 20,  // Tell UI that character reach its limit
        }

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        private struct SentMessage
        {
            public string message;
            public string mood;
            public byte[] img;
        }

        #region MonoBehaviour Lifecycle

        protected override void RegisterShortcuts()
        {
            // Pressing the feedback input while this screen is open closes it.
            AddShortcut(InputManager.UI.Feedback, CloseScreenAndChangeState);
        }

        private void CloseScreenAndChangeState()
        {
            CloseScreen();
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // These listeners are added on every show and removed with RemoveAllListeners in
            // OnDisable, so they do not pile up across openings.
            m_happyButton.OnClick.AddListener(OnHappyButtonSubmit);
            m_unhappyButton.OnClick.AddListener(OnUnhappyButtonSubmit);
            m_neutralButton.OnClick.AddListener(OnNeutralButtonSubmit);
            m_submitButton.OnClick.AddListener(OnSubmit);
            m_exitButton.OnClick.AddListener(OnExit);
            m_characterLimit.Set(CHARACTER_LIMIT);
            m_feedbackDescription.onValueChanged.AddListener(OnDescriptionChanged);
        }

        protected override void OnBeforeShow()
        {
            base.OnBeforeShow();
            // The screen is inactive while the screenshot is taken, so its own UI is absent from
            // the captured image.
            gameObject.SetActive(false);       //Avoid rebuilding canvas 
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
            // Keeps the preview at the game resolution's aspect ratio. At 1920x1080, a preview 400
            // wide becomes 225 high.
            m_screenshotTransform.sizeDelta = new Vector2(m_screenshotTransform.sizeDelta.x, (float)Singleton<GraphicSettingsManager>.Instance.GraphicSettings.Resolution.Height / (float)Singleton<GraphicSettingsManager>.Instance.GraphicSettings.Resolution.Width * m_screenshotTransform.sizeDelta.x);
            m_screenshot = ScreenshotUtils.TakeScreenshot(Singleton<GraphicSettingsManager>.Instance.GraphicSettings.Resolution.Width, Singleton<GraphicSettingsManager>.Instance.GraphicSettings.Resolution.Height, MonoSingleton<UIManager>.Instance.UICamera);
            gameObject.SetActive(true);
            m_screenshotImage.texture = m_screenshot;
            m_backgroundScreenshotImage.texture = m_screenshot;
            Texture2D texture2D = (Texture2D)m_screenshotImage.texture;
            // The PNG is encoded once per show and reused by every upload from that opening.
            m_sentMessage.img = texture2D.EncodeToPNG();
        }

        /// <summary>
        /// Clearing the selected object takes focus away from the description field.
        /// </summary>
        public void DisableFeedbackTextInteraction()
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        private void Start()
        {
            // Every typed character passes through Validate, and returning '\0' rejects it.
            m_feedbackDescription.onValidateInput += (string input, int charIndex, char addedChar) =>
            {
                return Validate(addedChar);
            };
        }

        private void OnEnable()
        {
            // Pauses scaled time while the screen is enabled, which is why the cooldown code uses
            // unscaled time. OnDisable sets it back to 1.
            Time.timeScale = 0;
            m_sfxPauseEvent.Post(gameObject);
            m_submitButton.Interactable = true;
            BlockShortcut(this);
        }

        private void OnDisable()
        {
            ReleaseShortcut(this);
            m_submitButton.OnClick.RemoveAllListeners();
            m_happyButton.OnClick.RemoveAllListeners();
            m_unhappyButton.OnClick.RemoveAllListeners();
            m_neutralButton.OnClick.RemoveAllListeners();
            m_exitButton.OnClick.RemoveAllListeners();
            m_feedbackDescription.onValueChanged.RemoveListener(OnDescriptionChanged);
            // Clears the text and message so the next opening starts empty. The mood is reset too,
            // so a plain submit sends an empty mood.
            m_feedbackDescription.text = "";
            if (m_screenshot)
            {
                // Destroys the captured texture, since a new screenshot is taken on every show.
                Destroy(m_screenshotImage.texture);
            }
            m_sentMessage.message = "";
            m_sentMessage.mood = "";
            m_sentMessage.img = null;
            Time.timeScale = 1;
            m_sfxResumeEvent.Post(gameObject);
        }

        #endregion

        /// <summary>
        /// Always dispatches Backward with time -1, which FeedbackNotification shows as the submit
        /// confirmation, whether or not an upload was started.
        /// </summary>
        private void Submit()
        {
            var message = new FeedbackNotify();
            message.state = FeedBackUINotifyState.Backward;
            message.time = -1;
            EventBus.Dispatch(UIEvents.FEEDBACK_SUBMITTED, message);
            // Starts the cooldown that FeedbackForward checks before opening this screen again.
            LastSubmit = Time.unscaledTime;
            CloseScreen();
        }

        private void OnSubmit()
        {
            Upload(m_sentMessage);
            Submit();
        }
        
        private void Upload(SentMessage sentMessage)
        {
            var formData = ConstructFormData(sentMessage);
            // Without an external connection the form is built but nothing is sent.
            if(CurrentNetworkType == NetworkConnectionType.ExternalNetConnection)
            {
                StartCoroutine(UploadSentMessage(sentMessage, formData, ExternalNet));
            }
        }

        private List<IMultipartFormSection> ConstructFormData(SentMessage sentMessage)
        {
            // The text field joins mood and message with a space, so "Happy" and "fun" give "Happy
            // fun". The mood is also sent alone in custom_field as a small JSON object.
            var formData = new List<IMultipartFormSection> {
                new MultipartFormDataSection("from_user", "YOUR_FROM_USER_ID"),
                new MultipartFormDataSection("source", "web"),
                new MultipartFormDataSection("to", "YOUR_RECIPIENT_ID"),
                new MultipartFormDataSection("text", sentMessage.mood + " " + sentMessage.message)
            };
            var CustomField = new Dictionary<string, string>();
            CustomField.Add("mood", sentMessage.mood);
            formData.Add(new MultipartFormDataSection("custom_field", "{\"mood\":\"" + CustomField["mood"] + "\"}"));
            formData.Add(new MultipartFormFileSection("img", sentMessage.img, "screenshot.png", "image/png"));
            return formData;
        }

        private IEnumerator UploadSentMessage(SentMessage sentMessage, List<IMultipartFormSection> formData, string url)
        {
            // The coroutine only waits for the request to complete.
            UnityWebRequest www = UnityWebRequest.Post(url, formData);
            yield return www.SendWebRequest();
        }

        private void OnHappyButtonSubmit()
        {
            // Each mood button sets its mood and submits immediately, uploading whatever
            // description has been typed so far.
            m_sentMessage.mood = "Happy";
            Upload(m_sentMessage);
            Submit();
        }

        private void OnUnhappyButtonSubmit()
        {
            m_sentMessage.mood = "Unhappy";
            Upload(m_sentMessage);
            Submit();
        }

        private void OnNeutralButtonSubmit()
        {
            m_sentMessage.mood = "Neutral";
            Upload(m_sentMessage);
            Submit();
        }

        private void OnExit()
        {
            CloseScreen();
        }

        private void OnDescriptionChanged(string description)
        {
            // Raises the limit state once the text length reaches the field's characterLimit.
            m_dispatcher.Dispatch(AdditionalUIState.CharacterReachLimit, description.Length >= m_feedbackDescription.characterLimit);
            m_sentMessage.message = m_feedbackDescription.text;
            m_characterCount.Set(m_feedbackDescription.text.Length);
            // Writes the text back without raising onValueChanged, so this handler does not run
            // again.
            m_feedbackDescription.SetTextWithoutNotify(description);
        }

        private char Validate(char charToValidate)
        {
            if (charToValidate == ' ')
            {
                int currentCaretPosition = m_feedbackDescription.caretPosition;
                // A space is rejected when the three characters before the caret are spaces, so
                // runs of spaces stop at three. For example, a space typed after "a   " with the
                // caret at 4 is dropped. Caret positions under 3 never reject.
                if (currentCaretPosition >= 3 && m_feedbackDescription.text[currentCaretPosition - 1] == ' '
                    && m_feedbackDescription.text[currentCaretPosition - 2] == ' '
                    && m_feedbackDescription.text[currentCaretPosition - 3] == ' ')
                {
                    charToValidate = '\0';
                }
            }
            else if (charToValidate == '\n')
            {
                // Newlines are always rejected, which keeps the description on one line.
                charToValidate = '\0';
            }
            return charToValidate;
        }
    }
}
