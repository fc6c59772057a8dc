/*
 * Asset choosing whether a phase objective waits for the next day or the next phase change;
 * SelfCreate returns a PhaseQuestObjectiveData built from it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "PhaseQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/PhaseQuestObjectiveConfig")]
public class PhaseQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] private PhaseQuestObjectiveType m_phaseQuestObjectiveType;
    public PhaseQuestObjectiveType PhaseQuestObjectiveType => m_phaseQuestObjectiveType;

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new PhaseQuestObjectiveData(questObjectiveConfig);
    }
}
