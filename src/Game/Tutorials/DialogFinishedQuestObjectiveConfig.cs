/*
 * Completes a quest objective when one particular dialog graph finishes running. The config asset
 * stores that graph, and SelfCreate builds the runtime data from it. The data subscribes to the
 * dialog-finished event when it is constructed, ignores any other finished graph, and completes
 * the objective on a match. Its listener is removed on completion, or in DestroyQuestObjectiveData
 * if the objective never completed.
 */
using UnityEngine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Events;
using Oblelin.Game.Dialog;

namespace Game.Tutorials
{
    [CreateAssetMenu(fileName = "DialogFinishedQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/DialogFinishedQuestObjectiveConfig")]
    public class DialogFinishedQuestObjectiveConfig : QuestObjectiveConfig
    {
        [SerializeField]
        private Graph m_graph;

        public Graph Graph => m_graph;

        protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
        {
            return new DialogFinishedQuestObjectiveData(questObjectiveConfig);
        }
    }

    public class DialogFinishedQuestObjectiveData : QuestObjectiveData
    {
        readonly private DialogFinishedQuestObjectiveConfig m_eventQuestObjectiveConfig;

        public DialogFinishedQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
        {
            // The cast throws InvalidCastException for any other config type.
            m_questObjectiveConfig = m_eventQuestObjectiveConfig = (DialogFinishedQuestObjectiveConfig)questObjectiveConfig;
            EventBus.AddListener<Graph>(DialogEvents.DIALOG_FINISHED_EXECUTION, DialogFinished);
        }

        override public void DestroyQuestObjectiveData()
        {
            // Completion already removed the listener, so removal here covers only the uncompleted
            // case.
            if(QuestObjectiveStatus != QuestObjectiveStatus.Completed)
            {
                EventBus.RemoveListener<Graph>(DialogEvents.DIALOG_FINISHED_EXECUTION, DialogFinished);
            }
        }

        protected override void OnQuestObjectiveCompleted()
        {
            base.OnQuestObjectiveCompleted();
            EventBus.RemoveListener<Graph>(DialogEvents.DIALOG_FINISHED_EXECUTION, DialogFinished);
        }

        private void DialogFinished(Graph graph)
        {
            if(m_eventQuestObjectiveConfig.Graph != graph)
            {
                return;
            }

            CompleteQuestObjective();
        }
    }
}
