using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Check the status of a quest objective for true or false condition
    /// </summary>
    [Node("Boolean", "Quest Objective Condition")]
    public class QuestObjetiveCondition : ConditionNode
    {
        #region Private Fields
        //quest objective we want to check.
        [SerializeField]
        private QuestObjectiveConfig m_objectiveConfig;

        //the quest objective status we're expecting according to this node.
        [SerializeField]
        private QuestObjectiveStatus m_expectStatus;

        #endregion

        #region Public methods
        public override bool Evaluate()
        {
            List<QuestData> quests = QuestManager.Instance.Quests;
            // Searches every quest, and the first objective with a matching config decides the
            // result.
            for (int i = 0; i < quests.Count; i++)
            {
                List<QuestObjectiveData> objectives = quests[i].AllQuestObjectives;
                for (int j = 0; j < objectives.Count; j++)
                {
                    if (objectives[j].QuestObjectiveConfig == m_objectiveConfig)
                    {
                        // Compares config by reference, so only the same asset instance matches.
                        return objectives[j].QuestObjectiveStatus == m_expectStatus;
                    }
                }
            }
            // An objective not present in any quest reads as false, the same as an unexpected
            // status.
            return false;
        }
        #endregion
    }
}
