/*
 * Asset holding the promotion rank a promotion objective needs, defaulting to 1; SelfCreate
 * returns a PromotionQuestObjectiveData built from it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "PromotionQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/PromotionQuestObjectiveConfig")]
public class PromotionQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] private int m_promotionRankRequired = 1;
    public int PromotionRankRequired => m_promotionRankRequired;

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new PromotionQuestObjectiveData(questObjectiveConfig);
    }
}
