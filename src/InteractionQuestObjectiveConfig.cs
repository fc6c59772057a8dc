/*
 * Editor asset for an interaction objective. InteractionQuestObjectiveType picks the target the
 * data class checks: InteractionTarget for InteractWithObject, or the InteractionTargets list for
 * InteractWithObjects, whose length is the default progress maximum. InteractionTargetType and
 * BuildingConfig drive the retroactive check, which completes a DerelictBuilding objective once a
 * building of that config exists.
 */
using Oblelin.Engine;
using Oblelin.Game.Building;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "InteractionQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/InteractionQuestObjectiveConfig")]
public class InteractionQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private LocalizedString                 m_objectiveExtraTextLoc;
    [SerializeField]
    private InteractionQuestObjectiveType   m_interactionQuestObjectiveType;
    [SerializeField]
    private UniqueId                        m_interactionTarget;
    /// <summary>
    /// Starts as an empty list, so unless CustomMaxCompletionCount is set, a new asset yields a
    /// maximum of zero.
    /// </summary>
    [SerializeField]
    private List<UniqueId>                  m_interactionTargets = new List<UniqueId>();
    [SerializeField]
    private InteractionTargetType           m_interactionTargetType;
    [SerializeField]
    private BuildingConfig                  m_buildingConfig;

    public InteractionQuestObjectiveType InteractionQuestObjectiveType { get => m_interactionQuestObjectiveType; }
    public UniqueId InteractionTarget { get => m_interactionTarget; }
    public List<UniqueId> InteractionTargets { get => m_interactionTargets; }
    public InteractionTargetType InteractionTargetType { get => m_interactionTargetType; }
    public BuildingConfig BuildingConfig { get => m_buildingConfig; }

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new InteractionQuestObjectiveData(questObjectiveConfig);
    }
}
