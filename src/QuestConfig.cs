/*
 * Quest data assets. QuestConfig lists a quest's category, image, localized name and description,
 * its objective configs, actions tied to progress levels, actions for full completion and an
 * optional follow-up quest. QuestProgressLevelCompletedActions pairs one progress level with its
 * action list, and all fields are editor-serialized and exposed through getters.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using I2.Loc;
using UnityEngine;

[Serializable]
public struct QuestProgressLevelCompletedActions
{
    [SerializeField] private int m_progressLevel;
    [SerializeField] private List<ActionConfig> m_completedActions;

    public int ProgressLevel => m_progressLevel;
    public List<ActionConfig> CompletedActions => m_completedActions;
}

[CreateAssetMenu(fileName = "QuestConfig", menuName = "Oblelin/Config/Quests/QuestConfig")]
public class QuestConfig : DatabaseObject
{
    [SerializeField] private QuestCategory m_category;

    [SerializeField] private Sprite m_questImage;
    [SerializeField] private LocalizedString m_questNameLoc;
    [SerializeField] private LocalizedString m_questDescriptionLoc;

    [SerializeField] private List<QuestObjectiveConfig> m_questObjectives = new List<QuestObjectiveConfig>();

    /// <summary>
    /// Each entry pairs a progress level number with the actions for that level; this list is
    /// separate from m_questCompletedActions, which belongs to the quest as a whole.
    /// </summary>
    [SerializeField] private List<QuestProgressLevelCompletedActions> m_questProgressLevelCompletedActions = new List<QuestProgressLevelCompletedActions>();
    [SerializeField] private List<ActionConfig> m_questCompletedActions = new List<ActionConfig>();

    [SerializeField] private QuestConfig m_nextQuest;


    public QuestCategory QuestCategory => m_category;

    public Sprite QuestImage => m_questImage;
    public LocalizedString QuestNameLoc => m_questNameLoc;
    public LocalizedString QuestDescriptionLoc => m_questDescriptionLoc;

    public List<QuestObjectiveConfig> QuestObjectives => m_questObjectives;

    public List<QuestProgressLevelCompletedActions> QuestProgressLevelCompletedActions => m_questProgressLevelCompletedActions;
    public List<ActionConfig> QuestCompletedActions => m_questCompletedActions;

    public QuestConfig NextQuest => m_nextQuest;
}
