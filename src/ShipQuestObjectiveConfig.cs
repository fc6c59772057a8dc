/*
 * Editor-created asset describing a ship objective by its kind and the ship type it targets, plus
 * the factory override that builds a ShipQuestObjectiveData.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShipQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/ShipQuestObjectiveConfig")]
public class ShipQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] ShipQuestObjectiveType m_shipQuestObjectiveType;
    public ShipQuestObjectiveType ShipQuestObjectiveType => m_shipQuestObjectiveType;
    [SerializeField] ShipType m_shipType;
    public ShipType ShipType => m_shipType;
    
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new ShipQuestObjectiveData(questObjectiveConfig);
    }
}
