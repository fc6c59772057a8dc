/*
 * Queues quest-complete notifications by priority and plays them one at a time through one
 * BaseNotificationUI widget. m_currentExecPack holds the pack on screen, and a null widget means
 * idle. m_notifictionQueue holds waiting packs sorted by ascending priority value.
 * m_canShowNotification gates playback, and m_startPlayNextFrame marks a pending start that the
 * DelayUpdate coroutine carries out. The end-of-day report screen, hiding the manager and zone
 * loads take the current pack off screen and discard it rather than requeue it; a zone load also
 * empties the queue. The widget's fade-finished event advances to the next pack.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Quest;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class NotificationUIManager : UIWidget
    {
        #region Enum
        /// <summary>
        /// Lower values sort earlier, so main quest completions play before side quest completions;
        /// None is the priority of a default pack.
        /// </summary>
        private enum NotificationPriority
        {
            None = 0,
            MainQuestComplete = 1,
            SideQuestComplete = 2,
        }

        private struct NotificationPack
        {
            internal BaseNotificationUI NotificationWidget;
            internal NotificationPriority Priority;
            internal bool Finished;                 // false: should show when free
            /// <summary>
            /// When not null, this is passed to the widget's SetupData; quest packs carry the
            /// completed QuestData.
            /// </summary>
            internal object NotificationData;

            internal NotificationPack(BaseNotificationUI notificationUI, NotificationPriority priority, object data = null)
            {
                NotificationWidget = notificationUI;
                Priority = priority;
                Finished = false;
                NotificationData = data;
            }
        }

        #endregion
        #region Fields
        [SerializeField] private BaseNotificationUI m_questCompleteNotificationUI;    // Quest complete notification

        private List<NotificationPack> m_notifictionQueue;
        private NotificationPack m_currentExecPack;
        private bool m_canShowNotification;
        /// <summary>
        /// True while a playback start is pending, either with DelayUpdate running or deferred
        /// until the UI becomes usable again.
        /// </summary>
        private bool m_startPlayNextFrame;
        private Coroutine m_dealyUpdateCoroutine;
        #endregion

        #region Constructor
        public NotificationUIManager()
        {
            // The default pack has a null widget, which marks the manager idle.
            m_currentExecPack = new NotificationPack();
            m_notifictionQueue = new List<NotificationPack>();
        }

        #endregion
        #region Events
        /// <summary>
        /// Any category other than MainQuest counts as a side quest.
        /// </summary>
        private void OnQuestComplete(QuestData completedQuest)
        {
            // Play quest notification here
            // Must check main quest and side quest

            NotificationPriority priority = completedQuest.QuestCategory == QuestCategory.MainQuest ? NotificationPriority.MainQuestComplete : NotificationPriority.SideQuestComplete;

            EnqueueNotification(new NotificationPack(m_questCompleteNotificationUI, priority, completedQuest));
        }

        #endregion
        #region Methods
        /// <summary>
        /// Inserts before the first pack with a greater priority value, so equal priorities keep
        /// arrival order. Example: [Main, Side] plus a new Main gives [Main, Main, Side]. Only the
        /// append path below reaches the playback scheduling; an insertion returns before it.
        /// </summary>
        private void EnqueueNotification(NotificationPack pack)
        {
            for(int i = 0; i < m_notifictionQueue.Count; ++i)
            {
                if(m_notifictionQueue[i].Priority > pack.Priority)
                {
                    // should insert it on this
                    m_notifictionQueue.Insert(i, pack);
                    return;
                }
            }

            m_notifictionQueue.Add(pack);

            // No start is scheduled while one is pending or a pack is on screen; in the second
            // case the finished handler pulls the next pack.
            if(!m_startPlayNextFrame && m_currentExecPack.NotificationWidget == null)
            {
                m_startPlayNextFrame = true;
                m_dealyUpdateCoroutine = StartCoroutine(DelayUpdate());
            }
        }

        /// <summary>
        /// The do-while yields at least once, so playback never starts in the same frame as the
        /// enqueue, and then keeps waiting while showing is blocked.
        /// </summary>
        private IEnumerator DelayUpdate()
        {
            do
            {
                yield return null;
            }
            while(!m_canShowNotification);

            if(m_startPlayNextFrame)
            {
                // A pack may already be playing, for example one started by OnZoneLoaded, so the
                // queue is read only when idle.
                if(m_currentExecPack.NotificationWidget == null)
                {
                    ShowNotificationFromQueue();
                }

                m_startPlayNextFrame = false;
                m_dealyUpdateCoroutine = null;
            }

        }

        /// <summary>
        /// An empty queue does nothing, and the widget stays null, so the manager stays idle.
        /// Otherwise the finish handler is attached before Show, and the pack leaves the queue
        /// after Show.
        /// </summary>
        private void ShowNotificationFromQueue()
        {
            if(m_notifictionQueue.Count > 0)
            {
                m_currentExecPack = m_notifictionQueue[0];

                if(m_currentExecPack.NotificationData != null)
                {
                    m_currentExecPack.NotificationWidget.SetupData(m_currentExecPack.NotificationData);
                }

                // Register finish event
                m_currentExecPack.NotificationWidget.OnNotificationFadeAnimFinished += OnCurrentNotificationFinished;

                m_currentExecPack.NotificationWidget.Show(default);
                m_notifictionQueue.RemoveAt(0);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The end-of-day report blocks showing: a pending DelayUpdate is stopped, and the current
        /// notification is hidden and discarded with a start marked pending. Any other screen
        /// unblocks showing and restarts DelayUpdate when a start is pending and nothing is
        /// playing.
        /// </summary>
        private void OnScreenShowed(UIScreen nextScreen)
        {
            // If overlay is end of day report, hide current notification
            if(nextScreen is EndOfDayReportUI)
            {
                if(m_dealyUpdateCoroutine != null)
                {
                    StopCoroutine(m_dealyUpdateCoroutine);
                    m_dealyUpdateCoroutine = null;
                }

                m_canShowNotification = false;

                // Hide current notification
                if(m_currentExecPack.NotificationWidget != null)
                {
                    // Unregister transition event
                    m_currentExecPack.NotificationWidget.OnNotificationFadeAnimFinished -= OnCurrentNotificationFinished;

                    // Hide widget
                    m_currentExecPack.NotificationWidget.Hide(default);

                    // Reset display
                    m_currentExecPack = new NotificationPack();
                    m_canShowNotification = false;

                    // Wait to display when game returned
                    m_startPlayNextFrame = true;
                }
            }
            else
            {
                m_canShowNotification = true;

                // start coroutine to wait to init play
                if(m_startPlayNextFrame && m_currentExecPack.NotificationWidget == null)
                {
                    m_dealyUpdateCoroutine = StartCoroutine(DelayUpdate());
                }
            }
        }

        /// <summary>
        /// OnBeforeZoneLoad has already cleared the current pack and the queue, so this shows only
        /// what was queued during the load, with no one-frame delay.
        /// </summary>
        private void OnZoneLoaded(Zone nextZone)
        {
            m_canShowNotification = true;
            ShowNotificationFromQueue();
        }

        #endregion
        #region Transition Events
        /// <summary>
        /// Hides the current notification instantly, drops it and every queued pack, and blocks
        /// showing until the zone finishes loading.
        /// </summary>
        private void OnBeforeZoneLoad((Zone fromZone, ZoneLoadingParameters fromGameParameters) zoneLoad)
        {
            // Set alpha to 0 if possible
            if(m_currentExecPack.NotificationWidget != null)
            {
                m_currentExecPack.NotificationWidget.OnNotificationFadeAnimFinished -= OnCurrentNotificationFinished;
                m_currentExecPack.NotificationWidget.HideInstant();
                m_currentExecPack = new NotificationPack();
            }
            m_notifictionQueue.Clear();
            m_canShowNotification = false;
        }

        #endregion
        #region Notification Event
        /// <summary>
        /// Called when the widget's fade ends. It detaches the handler, marks the manager idle and
        /// plays the next queued pack at once, without DelayUpdate.
        /// </summary>
        private void OnCurrentNotificationFinished()
        {
            m_currentExecPack.NotificationWidget.OnNotificationFadeAnimFinished -= OnCurrentNotificationFinished;
            m_currentExecPack = new NotificationPack();
            ShowNotificationFromQueue();
        }

        #endregion
        #region Override Methods
        /// <summary>
        /// A DelayUpdate stopped here leaves m_startPlayNextFrame true. The current pack is hidden
        /// instantly and discarded, also with a start marked pending, so OnShown starts playback
        /// again from the queue.
        /// </summary>
        protected override void BeforeHidden()
        {
            if(m_dealyUpdateCoroutine != null)
            {
                StopCoroutine(m_dealyUpdateCoroutine);
            }

            if(m_currentExecPack.NotificationWidget != null)
            {
                m_currentExecPack.NotificationWidget.OnNotificationFadeAnimFinished -= OnCurrentNotificationFinished;
                m_currentExecPack.NotificationWidget.HideInstant();
                m_currentExecPack = new NotificationPack();
                m_startPlayNextFrame = true;
            }
        }

        protected override void OnShown()
        {
            if(m_startPlayNextFrame && m_currentExecPack.NotificationWidget == null)
            {
                m_dealyUpdateCoroutine = StartCoroutine(DelayUpdate());
            }
        }

        #endregion

        #region Unity
        private void OnEnable()
        {
            EventBus.AddListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestComplete);

            // Showing is allowed only when a zone is already loaded; otherwise OnZoneLoaded
            // enables it.
            m_canShowNotification = Singleton<ZoneManager>.Instance.CurrentZone != null;

            EventBus.AddListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnScreenShowed);
            EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestComplete);

            m_canShowNotification = false;
            EventBus.RemoveListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnScreenShowed);
            EventBus.RemoveListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        #endregion
    }
}
