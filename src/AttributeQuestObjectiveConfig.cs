/*
 * Quest objective asset that holds a required attribute point threshold; SelfCreate builds the
 * matching AttributeQuestObjectiveData, which reads this threshold when it checks the player's
 * attributes.
 */
using Oblelin.Engine;
using Oblelin.Game.Character;
using UnityEngine;

[CreateAssetMenu(fileName = "AttributeQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/AttributeQuestObjectiveConfig")]
public class AttributeQuestObjectiveConfig : QuestObjectiveConfig
{
    public int RequiredAttributePoints => m_requiredAttributePoints;

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new AttributeQuestObjectiveData(questObjectiveConfig);
    }

    [SerializeField]
    private int m_requiredAttributePoints;
}
