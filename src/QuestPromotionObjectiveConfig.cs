/*
 * Promotion objective asset tied to quest progress. Its type selects whether finishing a whole
 * quest or a single quest objective counts, and the quest and quest-objective configs identify
 * which one. CreatePromotionObjectiveData builds a QuestPromotionObjectiveData.
 */
using Oblelin.Engine.Events;
using UnityEngine;

[CreateAssetMenu(fileName = "QuestPromotionObjectiveConfig", menuName = "Oblelin/Config/Promotion/QuestPromotionObjectiveConfig")]
public class QuestPromotionObjectiveConfig : PromotionObjectiveConfig
{
    [SerializeField]
    private QuestPromotionObjectiveType m_questPromotionObjectiveType;

    [SerializeField]
    private QuestConfig m_questConfig;

    [SerializeField]
    private QuestObjectiveConfig m_questObjectiveConfig;

    public QuestPromotionObjectiveType QuestPromotionObjectiveType => m_questPromotionObjectiveType;
    public QuestConfig QuestConfig => m_questConfig;
    public QuestObjectiveConfig QuestObjectiveConfig => m_questObjectiveConfig;

    public override PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        return new QuestPromotionObjectiveData(promotionObjectiveConfig);
    }
}
