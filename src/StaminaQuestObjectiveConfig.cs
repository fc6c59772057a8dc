/*
 * Editor-created asset for a stamina objective, holding its kind and the stamina amount to reach,
 * with the factory override that builds a StaminaQuestObjectiveData from it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StaminaQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/StaminaQuestObjectiveConfig")]
public class StaminaQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] StaminaQuestObjectiveType m_staminaQuestObjectiveType;
    public StaminaQuestObjectiveType StaminaQuestObjectiveType => m_staminaQuestObjectiveType;
    
    [SerializeField] int m_staminaAmount;
    public int StaminaAmount => m_staminaAmount;
    
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new StaminaQuestObjectiveData(questObjectiveConfig);
    }
}
