/*
 * Editor-created asset describing a research objective by its kind and an optional target
 * research, plus the factory override that builds a ResearchQuestObjectiveData from it.
 */
using Oblelin.Game.Research;
using UnityEngine;

[CreateAssetMenu(fileName = "ResearchQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/ResearchQuestObjectiveConfig")]
public class ResearchQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] ResearchQuestObjectiveType m_researchQuestObjectiveType;
    public ResearchQuestObjectiveType ResearchQuestObjectiveType => m_researchQuestObjectiveType;
    [SerializeField] ResearchConfig m_targetResearchConfig;
    public ResearchConfig TargetResearchConfig => m_targetResearchConfig;
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new ResearchQuestObjectiveData(questObjectiveConfig);
    }
}
