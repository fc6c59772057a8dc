/*
 * Shows one dialog entry at a time on the HUD (icon, name and text) and reports through
 * OnCommunicatorEntryFinished when the entry is done. Setup either starts a timer sized to the
 * text's read time or posts a Wwise voice event. For a voice, the end-of-event callback starts a
 * fixed two-second trailing timer, and the timer coroutine then sets the state back to Idle and
 * raises the event. Screen changes, zone loads and this widget's own show and hide move the dialog
 * between Playing, Pause and Interrupt, pausing or resuming both the voice and the timer. One
 * instance is kept in a static field, and its event bus listeners are added on awake and removed
 * on destroy.
 */
using System;
using System.Collections;
using AK.Wwise;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Dialog;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.UI
{
    public class Communicator : UIWidget
    {
        /// <summary>
        /// Set either by the first Awake or lazily by Instance; OnDestroy clears it only if it
        /// still points to this object.
        /// </summary>
        private static Communicator _instance = null;
        private static readonly object m_communicatorLock = new();

        /// <summary>
        /// Set in OnDestroy; after that, Setup and Stop return without touching the UI.
        /// </summary>
        private bool m_isDestroyed;
        /// <summary>
        /// Playing ID of the current voice. Zero means no voice is running, and pause, resume and
        /// interrupt then leave Wwise alone and work on the delay timer instead.
        /// </summary>
        private uint m_currentPlayingWwiseID = 0;
        /// <summary>
        /// Playing ID returned for the last pause or resume event, used only to see whether that
        /// post failed.
        /// </summary>
        private uint m_currentPauseWwiseID;
        
        [SerializeField] private Image m_communicatorIconImage;
        [SerializeField] private TextMeshProUGUI m_communicatorNameText;
        [SerializeField] private TextMeshProUGUI m_communicatorContentext;
        [SerializeField] private CanvasGroup m_contentCanvasGroup;
        [SerializeField] private Event m_pauseEvent;
        [SerializeField] private Event m_resumeEvent;

        /// <summary>
        /// Finds a Communicator in the scene if none has registered through Awake yet; returns null
        /// and logs an error when the scene has none.
        /// </summary>
        public static Communicator Instance
        {
            get
            {
                //double-checked locking singleton
                if (_instance == null)
                {
                    lock (m_communicatorLock)
                    {
                        if (_instance == null)
                        {
                            _instance = FindObjectOfType<Communicator>();
                            if (_instance == null)
                            {
                                Debug.LogError("Who is asking for a communicator before the main hud get created?");
                            }
                        }
                    }
                }

                return _instance;
            }
        }

        public object Context { get; private set; }
        public CommunicatorState CurrentState { get; private set; }
        
        /// <summary>
        /// Raised with this communicator as the argument, not the Context, when an entry finishes
        /// normally; ForceStop and Stop never raise it.
        /// </summary>
        public event Action<object> OnCommunicatorEntryFinished;

        private Coroutine m_delayCoroutine;
        /// <summary>
        /// Elapsed and required seconds for the current timer. Both survive a pause so the timer
        /// continues where it left off, e.g. 1.2 of 3.0 seconds leaves 1.8 to go.
        /// </summary>
        private float m_currentCurrentDelayTime = 0.0f;
        private float m_delayTime= 0.0f;
        /// <summary>
        /// Trailing wait after a voice line ends, and also the wait used when a voice had to be cut
        /// off because a pause or resume event could not be posted.
        /// </summary>
        private const float DEFAULT_VOICE_WAIT_AFTER = 2.0f;
        private CommunicatorDialogEntry m_currentEntry;

        /// <summary>
        /// Replaces whatever is shown with the new entry and marks it Playing; the context passed
        /// here is what Stop compares against.
        /// </summary>
        public void Setup(CommunicatorDialogEntry dialogEntry, object context)
        {
            if (m_isDestroyed)
            {
                return;
            }
            m_communicatorIconImage.sprite = dialogEntry.DialogContent.DialogImage;
            m_communicatorNameText.text = dialogEntry.DialogContent.Name;
            m_communicatorContentext.text = dialogEntry.DialogContent.Dialog;
            Context = context;
            ShowContent();
            CurrentState = CommunicatorState.Playing;
            m_currentEntry = dialogEntry;

            switch (dialogEntry.EntryContentType)
            {
                case CommunicatorEntryType.TextOnly:
                    // A text entry has no voice, so any IDs left from an earlier voice entry are
                    // cleared.
                    m_currentPauseWwiseID = m_currentPlayingWwiseID = 0;
                    float readtime = UITextUtils.CalculateTextReadTime(dialogEntry.DialogContent.Dialog, false);
                    StartDelayCoroutine(readtime);
                    break;
                
                case CommunicatorEntryType.Voice:
                    // Asks Wwise for an end-of-event callback, so the trailing timer only starts
                    // once the voice has finished.
                    m_currentPlayingWwiseID = AkSoundEngine.PostEvent(dialogEntry.DialogSoundEvent, gameObject, (uint)AkCallbackType.AK_EndOfEvent, VoiceDialogFinishCallback, null);
                    // A zero playing ID means the voice could not be posted, so the entry falls
                    // back to the same read-time timer as a text entry.
                    if (m_currentPlayingWwiseID == 0)
                    {
                        m_currentPauseWwiseID = m_currentPlayingWwiseID = 0;
                        float voiceReadTime = UITextUtils.CalculateTextReadTime(dialogEntry.DialogContent.Dialog, false);
                        StartDelayCoroutine(voiceReadTime);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops only when the caller's context is the same object given to Setup, so a caller
        /// whose entry was already replaced cannot cut off a newer one.
        /// </summary>
        public void Stop(object context)
        {
            if (m_isDestroyed)
            {
                return;
            }
            if (context == Context)
            {
                ForceStop();
            }
        }

        /// <summary>
        /// Clears the entry without raising OnCommunicatorEntryFinished: StopDialog passes through
        /// Interrupt straight to Idle, then the texts, icon and Context are wiped.
        /// </summary>
        public void ForceStop()
        {
            StopDialog();
            HideContent();
            m_communicatorNameText.text = string.Empty;
            m_communicatorContentext.text = string.Empty;
            m_communicatorIconImage.sprite = null;
            Context = null;
        }

        private void ShowContent()
        {
            m_contentCanvasGroup.alpha = 1.0f;
        }
        private void HideContent()
        {
            m_contentCanvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// When the voice ends, clears the IDs so later pauses treat the entry as timer-driven,
        /// then waits DEFAULT_VOICE_WAIT_AFTER before finishing.
        /// </summary>
        private void VoiceDialogFinishCallback(object in_cookie, AkCallbackType in_type, object in_info)
        {
            if (in_type == AkCallbackType.AK_EndOfEvent)
            {
                m_currentPauseWwiseID = m_currentPlayingWwiseID = 0;
                StartDelayCoroutine(DEFAULT_VOICE_WAIT_AFTER);
            }
        }

        /// <summary>
        /// Adds each frame's delta time until the elapsed time reaches the target, then ends the
        /// entry and resets the elapsed time. For example, a 3 second target at 60 frames per
        /// second finishes after about 180 frames.
        /// </summary>
        IEnumerator DelayInvokeEnd()
        {
            while (m_currentCurrentDelayTime < m_delayTime)
            {
                m_currentCurrentDelayTime += Time.deltaTime;
                yield return null;
            }
            NotifyCommunicatorEnd();

            m_currentCurrentDelayTime = 0.0f;
        }

        /// <summary>
        /// Starts a fresh timer from zero; any running timer is stopped first so only one coroutine
        /// can end the entry.
        /// </summary>
        private void StartDelayCoroutine(float delayTime)
        {
            m_delayTime = delayTime;
            m_currentCurrentDelayTime = 0.0f;

            if (m_delayCoroutine != null)
            {
                StopCoroutine(m_delayCoroutine);
            }

            m_delayCoroutine = StartCoroutine(DelayInvokeEnd());
        }

        /// <summary>
        /// Stops the coroutine but keeps both time fields, so the elapsed time is preserved for
        /// ResumeDelayCoroutine.
        /// </summary>
        private void PauseDelayCoroutine()
        {
            if (m_delayCoroutine != null)
            {
                StopCoroutine(m_delayCoroutine);
            }
        }
        /// <summary>
        /// Also zeroes both times, so ResumeDialog's m_delayTime check sees no pending timer.
        /// </summary>
        private void StopDelayCoroutine()
        {
            PauseDelayCoroutine();
            m_currentCurrentDelayTime = 0.0f;
            m_delayTime = 0.0f;
        }
        /// <summary>
        /// Restarts the coroutine without resetting the elapsed time, so it runs only the
        /// remainder.
        /// </summary>
        private void ResumeDelayCoroutine()
        {
            PauseDelayCoroutine();
            m_delayCoroutine = StartCoroutine(DelayInvokeEnd());
        }

        private void NotifyCommunicatorEnd()
        {
            CurrentState = CommunicatorState.Idle;
            m_currentPauseWwiseID = m_currentPlayingWwiseID = 0;
            OnCommunicatorEntryFinished?.Invoke(this);
        }

        /// <summary>
        /// Ignored while Idle. A NeedResume only acts on a paused dialog, so an interrupted one
        /// stays Interrupt until the widget is shown again.
        /// </summary>
        private void OnUIScreenChanged(UIScreen nextScreen)
        {
            if (CurrentState == CommunicatorState.Idle)
            {
                return;
            }

            switch (GetInterruptType(nextScreen))
            {
                case CommunicatorInterruptType.NeedPause:
                    PauseDialog();
                    break;

                case CommunicatorInterruptType.NeedStop:
                    InterruptDialog();
                    break;

                case CommunicatorInterruptType.NeedResume:
                    if (CurrentState == CommunicatorState.Pause)
                    {
                        ResumeDialog();
                    }
                    break;
            }
        }

        private CommunicatorInterruptType GetInterruptType(UIScreen nextScreen)
        {
            CommunicatorInterruptType result = CommunicatorInterruptType.NeedPause;
            switch (nextScreen)
            {
                case PauseMenuUI _:
                case SettingOptionsWindowUI _:
                    result = CommunicatorInterruptType.NeedPause;
                    break;
                    
                case DialogUI _:
                case EndOfDayReportUI _:
                    result = CommunicatorInterruptType.NeedStop;
                    break;
                    
                case MainHUD _:
                    result = CommunicatorInterruptType.NeedResume;
                    break;
                    
                // Any screen not named above resumes a paused dialog.
                default: 
                    result = CommunicatorInterruptType.NeedResume;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Acts only while Playing. The timer is stopped in every case, and a running voice is
        /// paused through the pause event.
        /// </summary>
        private void PauseDialog()
        {
            if (CurrentState == CommunicatorState.Playing)
            {
                HideContent();
                CurrentState = CommunicatorState.Pause;
                PauseDelayCoroutine();
                if (m_currentEntry.EntryContentType == CommunicatorEntryType.Voice)
                {
                    if (m_currentPlayingWwiseID != 0)
                    {
                        m_currentPauseWwiseID = AkSoundEngine.PostEvent(m_pauseEvent.Id, gameObject);
                        // If the pause event cannot be posted, the voice is stopped outright and
                        // its callback dropped. The timer is then preset to a fresh two-second
                        // wait that ResumeDialog will run.
                        if (m_currentPauseWwiseID == 0)
                        {
                            AkSoundEngine.CancelEventCallback(m_currentPlayingWwiseID);
                            AkSoundEngine.StopPlayingID(m_currentPlayingWwiseID);
                            m_currentPlayingWwiseID = 0;
                            m_delayTime = DEFAULT_VOICE_WAIT_AFTER;
                            m_currentCurrentDelayTime = 0.0f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the content again and picks what to resume: the voice through the resume event
        /// while it is still playing, otherwise the timer from its saved elapsed time.
        /// </summary>
        private void ResumeDialog()
        {
            if (CurrentState == CommunicatorState.Pause)
            {
                ShowContent();
                if (m_currentEntry.EntryContentType == CommunicatorEntryType.Voice)
                {
                    if (m_currentPlayingWwiseID != 0)
                    {
                        m_currentPauseWwiseID = AkSoundEngine.PostEvent(m_resumeEvent.Id, gameObject);
                        // If resuming fails, the voice is dropped and the entry finishes after the
                        // two-second trailing wait.
                        if (m_currentPauseWwiseID == 0)
                        {
                            AkSoundEngine.CancelEventCallback(m_currentPlayingWwiseID);
                            AkSoundEngine.StopPlayingID(m_currentPlayingWwiseID);
                            m_currentPlayingWwiseID = 0;
                            StartDelayCoroutine(DEFAULT_VOICE_WAIT_AFTER);
                        }
                    }
                    else
                    {
                        // A voice entry without a voice ID is either in its trailing wait or using
                        // the read-time fallback; a zero m_delayTime means no timer is pending.
                        if (m_delayTime > 0.0f)
                        {
                            ResumeDelayCoroutine();
                        }
                    }
                }
                else
                {
                    ResumeDelayCoroutine();
                }
                CurrentState = CommunicatorState.Playing;
            }
            else if (CurrentState == CommunicatorState.Interrupt)
            {
                NotifyCommunicatorEnd();
            }
        }

        /// <summary>
        /// Cuts the entry short: stops the voice so its end callback cannot start a timer, clears
        /// the timer and hides the content. The state stays Interrupt so OnShown can later report
        /// the entry as finished.
        /// </summary>
        private void InterruptDialog()
        {
            if (m_currentEntry.EntryContentType == CommunicatorEntryType.Voice)
            {
                if (m_currentPlayingWwiseID != 0)
                {
                    AkSoundEngine.CancelEventCallback(m_currentPlayingWwiseID);
                    AkSoundEngine.StopPlayingID(m_currentPlayingWwiseID);
                }

                m_currentPauseWwiseID = m_currentPlayingWwiseID = 0;
            }
            
            CurrentState = CommunicatorState.Interrupt;
            StopDelayCoroutine();
            HideContent();
        }

        /// <summary>
        /// Same as InterruptDialog but lands in Idle, so no finished event follows later.
        /// </summary>
        private void StopDialog()
        {
            InterruptDialog();
            CurrentState = CommunicatorState.Idle;
        }

        /// <summary>
        /// Pauses a playing dialog across a zone load; OnZoneLoaded resumes it.
        /// </summary>
        private void OnBeforeZoneLoad((Zone currentZone, ZoneLoadingParameters loadingParams) a)
        {
            if (CurrentState == CommunicatorState.Playing)
            {
                PauseDialog();
            }
        }

        private void OnZoneLoaded(Zone nextZone)
        {
            if (CurrentState == CommunicatorState.Pause)
            {
                ResumeDialog();
            }
        }

        /// <summary>
        /// When the widget is shown again, a paused dialog continues and an interrupted one is
        /// reported finished at this point rather than when it was cut off.
        /// </summary>
        protected override void OnShown()
        {
            if (CurrentState == CommunicatorState.Pause)
            {
                ResumeDialog();
            }
            else if (CurrentState == CommunicatorState.Interrupt)
            {
                NotifyCommunicatorEnd();
            }
        }
        /// <summary>
        /// Hiding the widget pauses a playing dialog.
        /// </summary>
        protected override void BeforeHidden()
        {
            if (CurrentState == CommunicatorState.Playing)
            {
                PauseDialog();
            }
        }

        /// <summary>
        /// Claims the singleton slot if it is free and starts hidden; a second instance destroys
        /// its GameObject instead. Destroy only takes effect at the end of the frame, and that
        /// instance's OnDestroy removes the listeners it still adds below.
        /// </summary>
        protected override void OnMonoAwake()
        {
            CurrentState = CommunicatorState.Idle;
            if (_instance == null)
            {
                _instance = this;
                HideContent();
            }
            else if(_instance != this)
            {
                Destroy(gameObject);
            }
            
            EventBus.AddListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnUIScreenChanged);
            EventBus.AddListener<(Zone currentZone , ZoneLoadingParameters loadingParams)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        /// <summary>
        /// Drops subscribers, stops the timer and marks the object destroyed, so later Setup or
        /// Stop calls do nothing.
        /// </summary>
        private void OnDestroy()
        {
            EventBus.RemoveListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnUIScreenChanged);
            EventBus.RemoveListener<(Zone currentZone , ZoneLoadingParameters loadingParams)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);


            if (_instance == this)
            {
                _instance = null;
            }

            OnCommunicatorEntryFinished = null;
            StopDelayCoroutine();
            Context = null;
            m_isDestroyed = true;
            m_currentPauseWwiseID = m_currentPlayingWwiseID = 0;
        }
        /// <summary>
        /// Interrupt means the entry was cut off and its finished event is still owed; Idle means
        /// nothing is pending.
        /// </summary>
        public enum CommunicatorState
        {
            Idle = 0,
            Playing = 1,
            Pause = 2,
            Interrupt = 3,
        }
        private enum CommunicatorInterruptType
        {
            NeedPause = 0,
            NeedStop = 1,
            NeedResume = 2,
        }
    }
}
