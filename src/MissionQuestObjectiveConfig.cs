/*
 * Asset naming a mission objective type (start or complete) and an optional MissionConfig.
 * SelfCreate returns a MissionQuestObjectiveData, which casts the config back to this type; a null
 * Mission lets any mission satisfy it.
 */
using Oblelin.Game.Combat.Missions;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "MissionQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/MissionQuestObjectiveConfig")]
public class MissionQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] private MissionQuestObjectiveType m_missionQuestObjectiveType;
    public MissionQuestObjectiveType MissionQuestObjectiveType => m_missionQuestObjectiveType;

    [SerializeField] private MissionConfig m_missionConfig;

    public MissionConfig Mission => m_missionConfig;

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new MissionQuestObjectiveData(questObjectiveConfig);
    }
}
