/*
 * Holds the designer-set settings for one quest objective: its text, progress level gate, marker
 * targets with an alternative target set, UI highlight path, communicator graph, visibility and
 * actions. These are exposed through read-only getters. Subclasses supply SelfCreate to build the
 * runtime objective data. CreateQuestObjectiveData calls it with this config and, if the objective
 * is marked hidden, then sets the new data's status to Hidden before returning it.
 */
using System.Collections.Generic;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Localization;
using Oblelin.Game.Research.UnlockRequirement;
using Oblelin.Game.ResourceNodes;
using Oblelin.Engine.Database;
using UnityEngine;

public abstract class QuestObjectiveConfig : DatabaseObject
{
    [SerializeField] private LocalizationStringParmPack m_textLocPack;
    /// <summary>
    /// Progress level tied to this objective, exposed as QuestProgressLevelRequired; this class
    /// stores it but never checks it.
    /// </summary>
    [SerializeField] private int m_questProgressLevelRequired;
    [SerializeField]
    private QuestMarkerTargetType m_questMarkerTargetType;
    [SerializeField]
    private List<QuestMarkerTarget> m_questMarkerTargets;
    [SerializeField]
    private ResourceNodeConfig m_resourceNodeConfig;
    /// <summary>
    /// Defaults of 5 targets and, below, a range of 15 hold unless the asset overrides them; this
    /// class only stores these values and never reads them itself.
    /// </summary>
    [SerializeField]
    private int m_numberOfTargets = 5;
    [SerializeField]
    private float m_targetRange = 15;
    [SerializeField]
    private BuildingConsoleType m_buildingConsoleType;
    [SerializeField]
    private Vector3 m_targetOffset;
    
    [SerializeField]
    private UnlockRequirements m_questMarkerRequirements;
    [SerializeField]
    private QuestMarkerPriority m_questMarkerPriority = QuestMarkerPriority.Normal;
    
    [SerializeField]
    private QuestMarkerAlternativeTargetType m_questMarkerAlternativeTargetType;
    [SerializeField]
    private List<QuestMarkerTarget> m_questMarkerAlternativeTargets;
    [SerializeField]
    private BuildingConsoleType m_buildingConsoleAlternativeType;
    [SerializeField]
    private QuestMarkerPriority m_questMarkerAlternativePriority;

    [SerializeField, UITag]
    [Tooltip("Path to highlight on the UI")]
    private string m_uiQuestPath;

    [SerializeField]
    private Graph m_communicatorGraph;

    [SerializeField] private bool m_showQuestCompletionCounter = true;

    /// <summary>
    /// When set, CreateQuestObjectiveData marks every new objective data as Hidden.
    /// RevealedByQuestObjective names another objective config, which this class stores but does
    /// not act on.
    /// </summary>
    [SerializeField] private bool m_isHidden;

    [SerializeField] private QuestObjectiveConfig m_revealedByQuestObjective;

    /// <summary>
    /// Both action lists start empty rather than null, so callers can iterate them even on an asset
    /// that never filled them.
    /// </summary>
    [SerializeField] private List<ActionConfig> m_revealedActions = new List<ActionConfig>();
    [SerializeField] private List<ActionConfig> m_completedActions = new List<ActionConfig>();

    /// <summary>
    /// Zero unless the asset sets it; this class passes it on without interpreting it.
    /// </summary>
    [SerializeField] private int m_customMaxCompletionCount;

    public virtual LocalizationStringParmPack TextLockPack => m_textLocPack;
    public int QuestProgressLevelRequired => m_questProgressLevelRequired;

    public QuestMarkerTargetType GetQuestMarkerTargetType() {
        return m_questMarkerTargetType;
    }

    public List<QuestMarkerTarget> GetQuestMarkerTargets() {
        return m_questMarkerTargets;
    }

    public ResourceNodeConfig GetResourceNodeConfig() {
        return m_resourceNodeConfig;
    }

    public int GetNumberOfTargets() {
        return m_numberOfTargets;
    }

    public float GetTargetRange() {
        return m_targetRange;
    }

    public BuildingConsoleType GetBuildingConsoleType() {
        return m_buildingConsoleType;
    }

    public Vector3 GetTargetOffset() {
        return m_targetOffset;
    }

    public QuestMarkerPriority GetQuestMarkerPriority() {
        return m_questMarkerPriority;
    }

    public UnlockRequirements QuestMarkerRequirements => m_questMarkerRequirements;
    
    public QuestMarkerAlternativeTargetType GetQuestMarkerAlternativeTargetType() {
        return m_questMarkerAlternativeTargetType;
    }

    public List<QuestMarkerTarget> GetQuestMarkerAlternativeTargets() {
        return m_questMarkerAlternativeTargets;
    }

    public BuildingConsoleType GetBuildingConsoleAlternativeType() {
        return m_buildingConsoleAlternativeType;
    }

    public QuestMarkerPriority GetQuestMarkerAlternativePriority() {
        return m_questMarkerAlternativePriority;
    }

    public string GetUIQuestPath() {
        return m_uiQuestPath;
    }

    public Graph CommunicatorGraph => m_communicatorGraph;
    public bool ShowQuestCompletionCounter => m_showQuestCompletionCounter;

    public bool IsHidden() => m_isHidden;

    public QuestObjectiveConfig RevealedByQuestObjective => m_revealedByQuestObjective;
    public List<ActionConfig> RevealedActions => m_revealedActions;
    public List<ActionConfig> CompletedActions => m_completedActions;
    public int CustomMaxCompletionCount => m_customMaxCompletionCount;

    /// <summary>
    /// Each concrete objective type builds its own data here; the argument is the same config
    /// instance whose CreateQuestObjectiveData is calling.
    /// </summary>
    protected abstract QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig);

    public QuestObjectiveData CreateQuestObjectiveData()
    {
        QuestObjectiveData questObjectiveData = SelfCreate(this);
        
        // Hidden is applied after SelfCreate, so it overrides whatever status the subclass set;
        // configs that are not hidden keep that status unchanged.
        if (IsHidden())
        {
            questObjectiveData.SetStatus(QuestObjectiveStatus.Hidden, true, true);
        }

        return questObjectiveData;
    }
}
