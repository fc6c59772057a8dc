/*
 * Editor-created asset for a skill objective: whether it counts learned or equipped skills, how
 * many are required, and the factory override that builds a SkillQuestObjectiveData.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SkillQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/SkillQuestObjectiveConfig")]
public class SkillQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] SkillQuestObjectiveType m_skillQuestObjectiveType;
    public SkillQuestObjectiveType SkillQuestObjectiveType => m_skillQuestObjectiveType;
    
    [SerializeField] int m_requiredAmount;
    public int RequiredAmount => m_requiredAmount;
    
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new SkillQuestObjectiveData(questObjectiveConfig);
    }
}
