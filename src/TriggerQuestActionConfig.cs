/*
 * Config action that asks the QuestManager to add its assigned quest. It logs an error naming the
 * quest's localized name when TryAddQuest reports failure.
 */
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(fileName = "TriggerQuestActionConfig", menuName = "Oblelin/Config/Actions/TriggerQuestActionConfig")]
public class TriggerQuestActionConfig : ActionConfig
{
    [SerializeField]
    private QuestConfig m_questToTrigger;

    public override void ExecuteAction()
    {
        //trigger quest
        if(!QuestManager.Instance.TryAddQuest(m_questToTrigger))
        {
            Debug.LogError("Quest add failed for: " + m_questToTrigger.QuestNameLoc);
        }
    }
}
