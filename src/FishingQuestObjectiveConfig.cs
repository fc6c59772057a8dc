/*
 * Editor asset for a fishing objective: it holds the catch total needed, and SelfCreate builds the
 * FishingQuestObjectiveData that uses it as both completion goal and progress maximum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishingQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/FishingQuestObjectiveConfig")]
public class FishingQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private int                         m_requiredAmount;

    public int RequiredAmount { get => m_requiredAmount; }

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new FishingQuestObjectiveData(questObjectiveConfig);
    }
}
