/*
 * Drives a quest tracker entry: the quest title, a main-quest state, a completion state and a list
 * of objective widgets built from the quest's current objectives. Setting the data calls Refresh,
 * which dispatches both states and rebuilds the objective list. Completing an objective queues
 * that widget's completion dispatch in m_animProcess. A progress update runs asynchronously: it
 * waits for those queued tasks, removes widgets whose objective is no longer current and active,
 * waits again, then appends newly active objectives. m_process holds the running update's
 * cancellation scope, and any full rebuild cancels it. QuestObjectiveElementUI shows one
 * objective's text, its optional counter and its completion state.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public class QuestTrackerElementUI : DataWidget<QuestData>, IUICustomEventProvider
    {
        /// <summary>
        /// The On state stands for completion; Refresh sets it from the quest and TriggerComplete
        /// forces it.
        /// </summary>
        public bool IsCompletedState => m_dispatcher.State.IsActive(UIEvent.On);
        public override UIEvent BuiltInEvents => UIEvent.On | UIEvent.Show;
        public System.Type AdditionalEvents => _additionalEvents;

        [SerializeField]
        private TextTarget m_questTitleText;

        [SerializeField]
        private ListView m_objectiveListView;

        [SerializeField]
        private QuestObjectiveElementUI m_objectivePrefab;

        /// <summary>
        /// These start as no-op values, so Wait and Cancel work before any progress update has run.
        /// </summary>
        private IAnimationProcess m_animProcess = AnimationFactory.None;
        private IUIProcess m_process = UICancellationScope.Empty;

        /// <summary>
        /// AdditionalEvents hands this enum type to the dispatcher, which lets the widget dispatch
        /// IsMainQuest next to its built-in events.
        /// </summary>
        private static readonly System.Type _additionalEvents = typeof(State);
        private enum State
        {
            IsMainQuest = 1 << 19,
        }

        public void Refresh()
        {
            var questData = Data;
            m_questTitleText.Set(questData.QuestConfig.QuestNameLoc);
            m_dispatcher.Dispatch(State.IsMainQuest, questData.QuestCategory == QuestCategory.MainQuest);
            m_dispatcher.Dispatch(UIEvent.On, questData.IsCompleted(), true);
            RefreshQuestObjectives();
        }

        protected override void OnDataSet(QuestData data)
        {
            Refresh();
        }

        protected override void OnDataRelease(QuestData data)
        {
        }

        public void Clear()
        {
            m_objectiveListView.RemoveAll();
        }

        public Task TriggerComplete(CancellationToken token = default)
        {
            // Unlike Refresh, this passes false as the third argument and returns the dispatch
            // task, so a caller can await it.
            return m_dispatcher.Dispatch(UIEvent.On, true, false, token);
        }

        public void RefreshQuestObjectives()
        {
            // Cancels a running progress update before the list it walks is cleared; that update
            // checks the token after each await.
            m_process.Cancel();
            // A fresh process means tasks queued for the removed widgets are no longer waited on.
            m_animProcess = AnimationFactory.Create();
            m_objectiveListView.RemoveAll();
            if (Data != null)
            {
                var currentObjectives = Data.CurrentQuestObjectives;
                for (int i = 0; i < currentObjectives.Count; i++)
                {
                    // Hidden objectives get no widget.
                    if (currentObjectives[i].IsHidden())
                    {
                        continue;
                    }
                    m_objectiveListView.Add(m_objectivePrefab).Setup(currentObjectives[i]);
                }
            }
        }

        public void OnQuestObjectiveCompleted(QuestObjectiveData questObjectiveData)
        {
            if(Data != null)
            {
                for (int i = 0; i < m_objectiveListView.Count; i++)
                {
                    // Elements are matched on their Data by ==. A match only queues its completion
                    // task, which a later progress update waits for. With no match, the whole list
                    // is rebuilt.
                    if (m_objectiveListView[i] is QuestObjectiveElementUI element && element.Data == questObjectiveData)
                    {
                        m_animProcess.Add(element.TriggerComplete(default));
                        return;
                    }
                }
                RefreshQuestObjectives();
            }
        }

        public void OnQuestProgressLevelUpdated()
        {
            // The task is not awaited; exceptions from it are passed to UnityDebugCatch.
            ProgressUpdateTask(Data).UnityDebugCatch<System.Exception>();
        }

        /// <summary>
        /// questData is taken when the update is called, so the whole update works on that quest
        /// even if Data changes during an await.
        /// </summary>
        async Task ProgressUpdateTask(QuestData questData)
        {
            using var scope = new UICancellationScope();
            // Publishing the scope lets RefreshQuestObjectives cancel this update; the using
            // disposes it when the method returns.
            m_process = scope;
            await m_animProcess.Wait();
            if (scope.Token.IsCancellationRequested)
            {
                return;
            }
            var currentObjectives =  questData.CurrentQuestObjectives;
            QuestObjectiveData existObjective = null;
            for (int i = 0; i < m_objectiveListView.Count; i++)
            {
                if (m_objectiveListView[i] is QuestObjectiveElementUI element)
                {
                    // existObjective ends up holding the data of the last element visited, even
                    // one that was removed. It is null when the list is empty.
                    existObjective = element.Data;
                    if (questData.IsInCurrentObjective(existObjective) && existObjective.IsActive())
                    {
                        element.RefreshProgress();
                    }
                    else
                    {
                        // Removal shifts later elements down, so i is stepped back. Removing index
                        // 1 of 3 moves the old index 2 to index 1, which is checked next.
                        m_animProcess.Add(m_objectiveListView.RemoveElementAt(i, false, scope.Token));
                        i--;
                    }
                }
            }

            await m_animProcess.Wait();

            if (scope.Token.IsCancellationRequested)
            {
                return;
            }

            // Seeding with existObjective keeps the last visited objective from being re-added
            // even if it was just removed; a HashSet accepts a null seed.
            HashSet<QuestObjectiveData> readyObjectiveDatas = new HashSet<QuestObjectiveData> { existObjective };
            for (int i = 0; i < m_objectiveListView.Count; i++)
            {
                if (m_objectiveListView[i] is QuestObjectiveElementUI element)
                {
                    readyObjectiveDatas.Add(element.Data);
                }
            }
            // New objectives are appended after the remaining widgets, in the order of the quest's
            // current objectives.
            for (int i = 0; i < currentObjectives.Count; i++)
            {
                if (!readyObjectiveDatas.Contains(currentObjectives[i]) &&
                    currentObjectives[i].IsActive())
                {
                    m_objectiveListView.Add(m_objectivePrefab).Setup(currentObjectives[i]);
                }
            }
        }

        public void OnQuestObjectiveCompletionCountUpdated(QuestObjectiveData questObjectiveData)
        {
            // Ignores objectives that belong to a different quest than the one this widget shows.
            if (Data != null && Data == questObjectiveData.QuestDataReference)
            {
                for (int i = 0; i < m_objectiveListView.Count; i++)
                {
                    if (m_objectiveListView[i] is QuestObjectiveElementUI element && element.Data == questObjectiveData)
                    {
                        element.RefreshProgress();
                        return;
                    }
                }
            }
        }

        public void AddQuestObjectiveElement(QuestObjectiveData questObjectiveData)
        {
            m_objectiveListView.Add(m_objectivePrefab).Setup(questObjectiveData);
        }
    }

    public class QuestObjectiveElementUI : DataWidget<QuestObjectiveData>
    {
        [SerializeField]
        private TextTarget m_objectiveText;

        [SerializeField]
        private TextTarget m_objectiveProgressNumberText;

        public override UIEvent BuiltInEvents => UIEvent.On | UIEvent.Show;

        protected override void OnDataSet(QuestObjectiveData data)
        {
            RefreshProgress();
        }

        protected override void OnDataRelease(QuestObjectiveData data)
        {
        }

        public void RefreshProgress()
        {
            // With the counter on, a count of 2 out of 5 gives "2/5"; with it off, the number text
            // is empty.
            string progressText = Data.ShowQuestCompletionCounter ? $"{Data.CompletionCount}/{Data.MaxCompletionCount()}" : string.Empty;
            m_objectiveProgressNumberText.Set(progressText);
            QuestObjectiveConfig objectiveConfig = Data.QuestObjectiveConfig;
            var locPack = objectiveConfig.TextLockPack;
            // An empty localization term shows the config name with a notice and logs a warning,
            // rather than leaving the text blank.
            if (string.IsNullOrEmpty(locPack.TextLoc.mTerm))
            {
                m_objectiveText.Set(objectiveConfig.name + " has empty lockey");
                Debug.LogWarning($"{objectiveConfig} has empty lockey", objectiveConfig);
            }
            else
            {
                m_objectiveText.Set(locPack);
            }

            bool completed = Data.IsCompleted();
            // Unlike TriggerComplete, this sets the On state from the objective's current
            // completion, which can also turn it off.
            m_dispatcher.Dispatch(UIEvent.On, completed, true);

        }

        public Task TriggerComplete(CancellationToken token)
        {
            return m_dispatcher.Dispatch(UIEvent.On, true, false, token);
        }
    }

}
