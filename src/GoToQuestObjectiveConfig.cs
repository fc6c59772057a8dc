/*
 * Editor asset for a go-to objective. GoToQuestObjectiveType decides which target the data class
 * uses: TriggerId for GoToLocation, TargetZone for GoToZone, TargetMission for GoToMission.
 * UseCustomizedCheckPoint matters only for GoToZone, where it switches the awaited event from
 * ON_ZONE_DATA_SYSTEM to CUSTOM_ZONE_CHECK_POINT.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

[CreateAssetMenu(fileName = "GoToQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/GoToQuestObjectiveConfig")]
public class GoToQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private GoToQuestObjectiveType      m_goToQuestObjectiveType;
    [SerializeField]
    private UniqueId                    m_triggerId;
    [SerializeField]
    private Zone                        m_targetZone;
    [SerializeField]
    private bool                        m_useCustomizedCheckPoint;
    [SerializeField]
    private MissionConfig               m_targetMission;

    public GoToQuestObjectiveType GoToQuestObjectiveType { get => m_goToQuestObjectiveType; }
    public UniqueId TriggerId { get => m_triggerId; }
    public Zone TargetZone { get => m_targetZone; }
    public bool UseCustomizedCheckPoint { get => m_useCustomizedCheckPoint; }
    public MissionConfig TargetMission { get => m_targetMission; }

    /// <summary>
    /// Builds the matching GoToQuestObjectiveData, whose constructor casts the given config back to
    /// this type.
    /// </summary>
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new GoToQuestObjectiveData(questObjectiveConfig);
    }
}
