/*
 * A ScriptableObject config for a visitor quest objective, which creates a
 * VisitorQuestObjectiveData bound to itself.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "VisitorQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/VisitorQuestObjectiveConfig")]
public class VisitorQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] private VisitorQuestObjectiveType m_visitorQuestObjectiveType;

    public VisitorQuestObjectiveType VisitorQuestObjectiveType => m_visitorQuestObjectiveType;

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        // The config passed in is handed to the data object, which casts it back to this type.
        return new VisitorQuestObjectiveData(questObjectiveConfig);
    }
}
