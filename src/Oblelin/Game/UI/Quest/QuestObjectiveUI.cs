/*
 * Shows one quest objective: a progress counter, the objective's localized text, and a custom
 * completion state on its own dispatcher. Refresh works from the data already set on the view, and
 * adds the completion state change to the given animation process so it runs with the rest of the
 * view.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using System;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI.Quest
{
    /// <summary>
    /// 用来展示任务目标完成情况
    /// </summary>
    public class QuestObjectiveUI : ViewUI<QuestObjectiveData>,IUICustomEventProvider
    {
        //==============================================
        // enum definition
        //==============================================
        private static readonly Type _addictionUIState = typeof(QuestObjectiveAddictionUIState);
        // 当任务目标完成时的额外状态
        [Serializable]
        enum QuestObjectiveAddictionUIState
        {
            /// <summary>
            /// Single bit 19, listed through AdditionalEvents.
            /// </summary>
            QuestObjectiveComplete = 0b1 << 19
        }

        //==============================================
        // Component definition
        //==============================================      
        [SerializeField] private TextTarget  m_objectiveProgressText;
        [SerializeField] private TextTarget  m_objectiveTextLoc;
        [SerializeField] private UIEventDispatcher m_dispatcher;

        //==============================================
        // Shared definition
        //==============================================
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        public Type AdditionalEvents => _addictionUIState;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // The counter is empty when ShowQuestCompletionCounter is off. A completed objective
            // shows max/max whatever its CompletionCount: with a maximum of 5, a count of 3 gives
            // "3/5", and completion gives "5/5".
            var data = Data;

            //任务目标数字标记
            string progressText = !data.ShowQuestCompletionCounter ? string.Empty : data.IsCompleted() ? $"{data.MaxCompletionCount()}/{data.MaxCompletionCount()}" : $"{data.CompletionCount}/{data.MaxCompletionCount()}";
            m_objectiveProgressText.Set(progressText);

            var objectiveConfig = data.QuestObjectiveConfig;
            LocalizationStringParmPack startLockeyPack = objectiveConfig.TextLockPack;
            // An empty term puts placeholder text naming the config on screen and logs a warning
            // with the config as context, instead of setting an empty key.
            if (string.IsNullOrEmpty(startLockeyPack.TextLoc.mTerm))
            {
                m_objectiveTextLoc.Set($"{objectiveConfig} has empty lockey");
                Debug.LogWarning($"{objectiveConfig} has empty lockey",objectiveConfig);
            }
            else
            {
                m_objectiveTextLoc.Set(startLockeyPack);
            }

            //激活额外状态
            bool isComplete = data.IsCompleted();
            process.Add(m_dispatcher.Dispatch(QuestObjectiveAddictionUIState.QuestObjectiveComplete, isComplete, instant, cancellationToken));
        }
    }
}
