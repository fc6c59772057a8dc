/*
 * Quest objective asset describing a building goal through an objective type, a building config, a
 * required amount and an NPC config; SelfCreate produces the matching BuildingQuestObjectiveData.
 */
using Oblelin.Game.Building;
using UnityEngine;

[CreateAssetMenu(fileName = "BuildingQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/BuildingQuestObjectiveConfig")]
public class BuildingQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private BuildingQuestObjectiveType m_buildingQuestObjectiveType;

    [SerializeField]
    private BuildingConfig m_buildingConfig;

    /// <summary>
    /// New assets start at one building.
    /// </summary>
    [SerializeField]
    private int m_buildingAmount = 1;

    [SerializeField]
    private BaseNPCConfig m_npcConfig;

    public BuildingQuestObjectiveType BuildingQuestObjectiveType => m_buildingQuestObjectiveType;
    public BuildingConfig BuildingConfig => m_buildingConfig;
    public int BuildingAmount => m_buildingAmount;
    public BaseNPCConfig NPCConfig => m_npcConfig;

    /// <summary>
    /// True only for the two companion-assignment objective types; every other type returns false.
    /// </summary>
    public bool IsAssignmentQuest()
    {
        return (m_buildingQuestObjectiveType == BuildingQuestObjectiveType.AssignCompanionToBuilding ||
            m_buildingQuestObjectiveType == BuildingQuestObjectiveType.AssignCompanionToHousing);
    }


    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new BuildingQuestObjectiveData(questObjectiveConfig);
    }
}
