/*
 * Drives two quest tracker elements, main and side, from QuestManager's tracked quests and from
 * quest bus events. Each category has a cancellation scope for its latest switch or completion run
 * and an animation process that collects its hide and show tasks. A switch waits for the pending
 * animations, then hides the old quest and shows the new one under a fresh scope; completion and
 * forced refreshes cancel that scope and replace the animation process. Objective and progress
 * events go to an element when it holds the quest, otherwise the element may be rebuilt instantly.
 * A mission start hides both elements, and loading the basecamp zone shows those with a tracked
 * quest.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using System;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Game.Quest;

namespace Oblelin.Game.UI
{
    using Quest;

    public class QuestTrackerUI : UIWidget
    {
        [SerializeField] private QuestTrackerElementUI m_mainQuestElementTracker = null;
        [SerializeField] private QuestTrackerElementUI m_sideQuestElementTracker = null;
        [SerializeField] private NewQuestNotificationUI m_newQuestNotification = null;
        [SerializeField] private float m_newQuestNotificationTime;
        [SerializeField] private OblelinInputBindingReference m_trackNewQuestInput = default;

        /// <summary>
        /// Scope of the latest main-element switch or completion run; CancelAllWait cancels it. It
        /// starts as the empty scope so Cancel can be called before any run.
        /// </summary>
        private IUIProcess m_mainQuestElementProcess = UICancellationScope.Empty;
        /// <summary>
        /// Collects main-element animation tasks that the next animated switch waits on;
        /// OnMonoAwake replaces the None placeholder.
        /// </summary>
        private IAnimationProcess m_mainQuestAnimProcess = AnimationFactory.None;

        private IUIProcess m_sideQuestElementProcess = UICancellationScope.Empty;
        private IAnimationProcess m_sideQuestAnimProcess = AnimationFactory.None;

        protected override void OnMonoStart()
        {
            base.OnMonoStart();

            // Startup uses the animated path; UpdateTrackedQuest then snaps an element that has no
            // quest to hidden while HasInited is still false.
            UpdateTrackedMainQuest(false);
            UpdateTrackedSideQuest(false);
        }

        private void UpdateTrackedMainQuest(bool instant = false)
        {
            UpdateTrackedQuest(QuestManager.Instance.GetTrackedMainQuest(), m_mainQuestElementTracker, instant);
        }

        private void UpdateTrackedSideQuest(bool instant = false)
        {
            UpdateTrackedQuest(QuestManager.Instance.GetTrackedSideQuest(), m_sideQuestElementTracker, instant);
        }

        /// <summary>
        /// Shared by both categories: a tracked quest shows the element if it is hidden and always
        /// re-runs Setup, while null hides it.
        /// </summary>
        private void UpdateTrackedQuest(QuestData trackedQuest, QuestTrackerElementUI questTrackerElementUI, bool instant = false)
        {
            if (trackedQuest != null)
            {
                if (!questTrackerElementUI.IsShowing)
                {
                    if (instant) { questTrackerElementUI.ShowInstant(); } else { questTrackerElementUI.Show(); }
                }
                questTrackerElementUI.Setup(trackedQuest);
            }
            else
            {
                if (instant) { questTrackerElementUI.HideInstant(); }
                else { questTrackerElementUI.Hide(); }
            }

            // Before initialisation an empty element that is not showing is forced to its hidden
            // end state, even after the animated Hide above.
            if (!HasInited && trackedQuest == null && !questTrackerElementUI.IsShowing)
            {
                questTrackerElementUI.HideInstant();
            }
        }

        #region Event Callbacks

        private void OnTrackedMainQuestChanged(QuestData nextQuest)
        {
            // Not awaited; the task runs on and UnityDebugCatch deals with its exceptions.
            TrackNewMainQuestTask(nextQuest).UnityDebugCatch<Exception>();
        }

        /// <summary>
        /// Instant path: cancel running main work, snap hide, then snap show and set up. Animated
        /// path: wait for earlier animations, then under a new scope queue Hide if showing, and
        /// queue Show and Setup for a non-null quest. Show is queued without being awaited, so
        /// Setup runs while it plays and the next switch waits on both.
        /// </summary>
        private async Task TrackNewMainQuestTask(QuestData nextQuest, bool instant = false)
        {
            if (instant)
            {
                // Cancelling and replacing the animation process means the instant rebuild is not
                // undone by a run still in progress.
                CancelAllWait(nextQuest.QuestCategory);

                m_mainQuestElementTracker.HideInstant();
                if (nextQuest != null)
                {
                    m_mainQuestElementTracker.ShowInstant();
                    m_mainQuestElementTracker.Setup(nextQuest);
                }
                return;
            }

            // Before hiding the last quest, if some animation is still playing, then wait for it to finish
            await m_mainQuestAnimProcess.Wait();

            using (var scope = new UICancellationScope())
            {
                // Stored before any hide, so a completion or forced refresh reaches this run
                // through CancelAllWait.
                m_mainQuestElementProcess = scope;

                if (m_mainQuestElementTracker.IsShowing)
                {
                    m_mainQuestAnimProcess.Add(
                        m_mainQuestElementTracker.Hide(scope.Token)
                    );    
                }

                // After hiding the last quest, we should check cancel flag immediately
                if (scope.Token.IsCancellationRequested) 
                { 
                    return; 
                }

                // A null quest leaves the element hidden, which is how clearing the tracked main
                // quest shows up.
                if (nextQuest != null)
                {
                    m_mainQuestAnimProcess.Add(
                        m_mainQuestElementTracker.Show(scope.Token)
                    );
                    m_mainQuestElementTracker.Setup(nextQuest);
                }
            }
        }
        
        private void OnTrackedSideQuestChanged(QuestData nextQuest)
        {
            TrackNewSideQuestTask(nextQuest).UnityDebugCatch<Exception>();
        }

        /// <summary>
        /// Same sequence as TrackNewMainQuestTask, but on the side element with its own scope and
        /// animation process, so main and side switches never wait on each other.
        /// </summary>
        private async Task TrackNewSideQuestTask(QuestData nextQuest, bool instant = false)
        {
            if (instant)
            {
                CancelAllWait(nextQuest.QuestCategory);

                m_sideQuestElementTracker.HideInstant();
                if (nextQuest != null)
                {
                    m_sideQuestElementTracker.ShowInstant();
                    m_sideQuestElementTracker.Setup(nextQuest);
                }
                return;
            }

            await m_sideQuestAnimProcess.Wait();

            using (var scope = new UICancellationScope())
            {
                // Stored so CancelAllWait for side quests can reach this run.
                m_sideQuestElementProcess = scope;

                if (m_sideQuestElementTracker.IsShowing)
                {
                    m_sideQuestAnimProcess.Add(
                        m_sideQuestElementTracker.Hide(scope.Token)
                    );    
                }

                // After hiding the last quest, we should check cancel flag immediately
                if (scope.Token.IsCancellationRequested) 
                { 
                    return; 
                }

                if (nextQuest != null)
                {
                    m_sideQuestAnimProcess.Add(
                        m_sideQuestElementTracker.Show(scope.Token)
                    );
                    m_sideQuestElementTracker.Setup(nextQuest);
                }
            }
        }

        /// <summary>
        /// Clears each element's data before snapping it hidden, so later events see empty
        /// elements.
        /// </summary>
        private void OnAllQuestCleared()
        {
            m_mainQuestElementTracker.Clear();
            m_mainQuestElementTracker.HideInstant();

            m_sideQuestElementTracker.Clear();
            m_sideQuestElementTracker.HideInstant();
        }

        #endregion

        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();

            // One process per category, so main and side animations are waited on separately.
            m_mainQuestAnimProcess = AnimationFactory.Create();
            m_sideQuestAnimProcess = AnimationFactory.Create();
        }
        
        #region Unity Callback & Event Management

        private void OnEnable()
        {
            EventBus.AddListener<QuestData>(QuestEvents.QUEST_COMPLETED,                OnQuestCompleted);
            EventBus.AddListener<QuestData>(QuestEvents.TRACKED_MAINQUEST_CHANGED,      OnTrackedMainQuestChanged);
            EventBus.AddListener<QuestData>(QuestEvents.TRACKED_SIDEQUEST_CHANGED,      OnTrackedSideQuestChanged);
            EventBus.AddListener<QuestData>(QuestEvents.UNTRACKED_SIDEQUEST_ADDED,      OnUntrackedSideQuestAdded);
            EventBus.AddListener(QuestEvents.ALL_QUEST_CLEAR,                           OnAllQuestCleared);

            EventBus.AddListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED,    OnQuestProgressLevelUpdated);
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED,  OnQuestObjectiveCompleted);
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED,  OnQuestObjectiveCompletionCountUpdated);
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_REVEALED,  OnQuestObjectiveRevealed);

            EventBus.AddListener(InputEvents.INPUT_UPDATED,   OnInputUpdated);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            
            // Re-enabling after initialisation snaps both elements to the current tracked quests,
            // unless a mission is running, since OnMissionStarted hid them.
            if (HasInited && !GameData.Instance.IsInMission)
            {
                UpdateTrackedMainQuest(true);
                UpdateTrackedSideQuest(true);
            }
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_COMPLETED,                  OnQuestCompleted);
            EventBus.RemoveListener<QuestData>(QuestEvents.TRACKED_MAINQUEST_CHANGED,        OnTrackedMainQuestChanged);
            EventBus.RemoveListener<QuestData>(QuestEvents.TRACKED_SIDEQUEST_CHANGED,        OnTrackedSideQuestChanged);
            EventBus.RemoveListener<QuestData>(QuestEvents.UNTRACKED_SIDEQUEST_ADDED,        OnUntrackedSideQuestAdded);
            EventBus.RemoveListener(QuestEvents.ALL_QUEST_CLEAR,                   OnAllQuestCleared);

            EventBus.RemoveListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED,    OnQuestProgressLevelUpdated);
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED,  OnQuestObjectiveCompleted);
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED,  OnQuestObjectiveCompletionCountUpdated);
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_REVEALED,  OnQuestObjectiveRevealed);
            
            EventBus.RemoveListener(InputEvents.INPUT_UPDATED,  OnInputUpdated);
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }
        
        private void OnInputUpdated()
        {
            // Re-runs the animated update, re-applying Setup on both elements or hiding those with
            // no tracked quest.
            UpdateTrackedMainQuest();
            UpdateTrackedSideQuest();
        }

        private void OnTrackConfirmed(QuestData quest)
        {
            // The notification is hidden whether or not a quest was given; only a non-null quest
            // is passed to QuestManager.
            m_newQuestNotification.Hide();
            if (quest != null)
            {
                QuestManager.Instance.TrySetTrackedQuest(quest);
            }
        }

        private void OnUntrackedSideQuestAdded(QuestData newQuest)
        {
            // The returned task is not awaited; a second added quest cancels the first
            // notification inside ShowNotification.
            m_newQuestNotification.ShowNotification(newQuest, OnTrackConfirmed);
        }

        private void OnQuestCompleted(QuestData completedQuest)
        {
            // Stops any running switch or completion for the quest's category before the
            // completion animation starts.
            CancelAllWait(completedQuest.QuestCategory);

            // The completion task joins the main animation process whatever the category, so the
            // next main switch waits for it.
            m_mainQuestAnimProcess.Add(
                OnQuestCompleteTask(completedQuest).UnityDebugCatch<Exception>()
            );
        }

        /// <summary>
        /// Compares the quest with QuestManager's tracked quests at the time of completion. For the
        /// main quest it awaits the complete animation and then hides; for the side quest it goes
        /// through the side animation process. A completed quest that is neither tracked quest does
        /// nothing.
        /// </summary>
        private async Task OnQuestCompleteTask(QuestData completedQuest)
        {
            using (var scope = new UICancellationScope())
            {
                if (completedQuest == QuestManager.Instance.GetTrackedMainQuest())
                {
                    m_mainQuestElementProcess = scope;

                    await m_mainQuestElementTracker.TriggerComplete(scope.Token);
                    // If CancelAllWait ran during the complete animation, the hide is skipped so a
                    // quest shown since then stays visible.
                    if (scope.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    await m_mainQuestElementTracker.Hide(scope.Token);
                }
                else if (completedQuest == QuestManager.Instance.GetTrackedSideQuest())
                {
                    m_sideQuestElementProcess = scope;

                    m_sideQuestAnimProcess.Add(
                        m_sideQuestElementTracker.TriggerComplete(scope.Token)
                    );

                    // Waits for everything queued on the side process, including earlier
                    // animations, not only this complete animation.
                    await m_sideQuestAnimProcess.Wait();
                    if (scope.Token.IsCancellationRequested)
                    {
                        return;
                    }

                    m_sideQuestAnimProcess.Add(
                        m_sideQuestElementTracker.Hide(scope.Token)
                    );
                }
            }
        }

        private void OnQuestObjectiveRevealed(QuestObjectiveData questObjective)
        {
            var quest = questObjective.QuestDataReference;
            // When a rebuild happens, the new element already includes the revealed objective, so
            // it is not added twice.
            if (TryDoForceRefreshIfNeed(quest)) { return; }

            switch (quest.QuestCategory)
            {
                case QuestCategory.MainQuest:
                    // Reaching this point for a main quest means the element already holds it,
                    // because TryDoForceRefreshIfNeed rebuilds on any mismatch.
                    m_mainQuestElementTracker.AddQuestObjectiveElement(questObjective);
                    break;
                case QuestCategory.SideQuest:
                    // The side element is updated only when it holds this very quest.
                    if (m_sideQuestElementTracker.Data == quest)
                    {
                        m_sideQuestElementTracker.AddQuestObjectiveElement(questObjective);
                    }
                    break;
            }
        }

        /// <summary>
        /// Completed quests and quests that are not tracked are ignored. If the element holds the
        /// quest it is updated directly; otherwise execution leaves the switch and may force a
        /// refresh.
        /// </summary>
        private void OnQuestObjectiveCompletionCountUpdated(QuestObjectiveData questObjective)
        {
            var quest = questObjective.QuestDataReference;

            if (quest.IsCompleted()) { return; }

            switch (quest.QuestCategory)
            {
                case QuestCategory.MainQuest:
                    if (quest != QuestManager.Instance.GetTrackedMainQuest()) { return; }

                    if (m_mainQuestElementTracker.Data == quest)
                    {
                        m_mainQuestElementTracker.OnQuestObjectiveCompletionCountUpdated(questObjective);
                        return;
                    }
                    break;
                case QuestCategory.SideQuest:
                    if (quest != QuestManager.Instance.GetTrackedSideQuest()) { return; }

                    if (m_sideQuestElementTracker.Data == quest)
                    {
                        m_sideQuestElementTracker.OnQuestObjectiveCompletionCountUpdated(questObjective);
                        return;
                    }
                    break;
            }

            // A count of 0 never forces a rebuild; for example, a main quest that is tracked but
            // missing from its element is rebuilt only once a completion is counted.
            if (questObjective.CompletionCount > 0)
            {
                TryDoForceRefreshIfNeed(quest);
            }
        }

        private void OnQuestObjectiveCompleted(QuestObjectiveData questObjective)
        {
            // Main quests arriving here are held by the main element; the side element may still
            // hold a different side quest that is not completed.
            if (TryDoForceRefreshIfNeed(questObjective.QuestDataReference)) { return; }

            switch (questObjective.QuestDataReference.QuestCategory)
            {
                case QuestCategory.MainQuest:
                    m_mainQuestElementTracker.OnQuestObjectiveCompleted(questObjective);
                    break;
                case QuestCategory.SideQuest:
                    m_sideQuestElementTracker.OnQuestObjectiveCompleted(questObjective);
                    break;
            }
        }

        private void OnQuestProgressLevelUpdated(QuestData quest)
        {
            // A rebuild already reflects the new progress level, so the handler returns without
            // forwarding.
            if (TryDoForceRefreshIfNeed(quest)) { return; }

            switch (quest.QuestCategory)
            {
                case QuestCategory.MainQuest:
                    m_mainQuestElementTracker.OnQuestProgressLevelUpdated();
                    break;
                case QuestCategory.SideQuest:
                    if (m_sideQuestElementTracker.Data == quest)
                    {
                        m_sideQuestElementTracker.OnQuestProgressLevelUpdated();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true only when it rebuilt an element. For main quests any mismatch, including an
        /// empty element, triggers a rebuild; for side quests only a different held quest that is
        /// completed does.
        /// </summary>
        private bool TryDoForceRefreshIfNeed(QuestData updatedQuest)
        {
            if (updatedQuest.QuestCategory == QuestCategory.MainQuest)
            {
                var trackingQuest = m_mainQuestElementTracker.Data;
                if (trackingQuest != updatedQuest)
                {
                    ForceRefreshToQuest(updatedQuest);
                    return true;
                }
            }
            else if (updatedQuest.QuestCategory == QuestCategory.SideQuest)
            {
                var trackingQuest = m_sideQuestElementTracker.Data;
                // An element holding no quest is not treated as completed, so it is not rebuilt.
                if (trackingQuest != updatedQuest && trackingQuest != null && trackingQuest.IsCompleted())
                {
                    ForceRefreshToQuest(updatedQuest);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The instant task path has no await, so the element is rebuilt before this returns, which
        /// lets callers return true straight away.
        /// </summary>
        private void ForceRefreshToQuest(QuestData quest)
        {
            switch (quest.QuestCategory)
            {
                case QuestCategory.MainQuest:
                    m_mainQuestElementTracker.HideInstant();

                    TrackNewMainQuestTask(quest, true).UnityDebugCatch<Exception>();
                    break;
                case QuestCategory.SideQuest:
                    m_sideQuestElementTracker.HideInstant();

                    TrackNewSideQuestTask(quest, true).UnityDebugCatch<Exception>();
                    break;
            }
        }

        /// <summary>
        /// Replacing the animation process means the next switch does not wait on animations
        /// started before the cancel.
        /// </summary>
        private void CancelAllWait(QuestCategory questCategory)
        {
            switch (questCategory)
            {
                case QuestCategory.MainQuest:
                    m_mainQuestElementProcess.Cancel();
                    m_mainQuestAnimProcess = AnimationFactory.Create();
                    break;
                case QuestCategory.SideQuest:
                    m_sideQuestElementProcess.Cancel();
                    m_sideQuestAnimProcess = AnimationFactory.Create();
                    break;
            }
        }

        private void OnMissionStarted(MissionData mission)
        {
            // Both elements snap hidden; their data stays, and OnZoneLoaded or a re-enable can
            // show them again.
            HideQuestTracker();
        }

        private void HideQuestTracker()
        {
            m_mainQuestElementTracker.HideInstant();
            m_sideQuestElementTracker.HideInstant();
        }

        private void OnZoneLoaded(Zone zone)
        {
            // Only the configured basecamp zone restores the trackers; Show reuses each element's
            // existing data without a new Setup.
            if (zone.Id == SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone)
            {
                if (QuestManager.Instance.GetTrackedMainQuest() != null)
                {
                    m_mainQuestElementTracker.Show();
                }
                if (QuestManager.Instance.GetTrackedSideQuest() != null)
                {
                    m_sideQuestElementTracker.Show();
                }
            }
        }

        #endregion
    }

}
