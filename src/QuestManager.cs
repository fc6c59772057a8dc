/*
 * Keeps every QuestData of the game, plus at most one tracked main quest and one tracked side
 * quest, each with an arrow indicator created on demand. TryAddQuest, AddTutorialQuest and
 * LoadData all go through InternalAddQuest, which rejects null and duplicate configs, builds and
 * initializes the QuestData, decides tracking and dispatches the add events. A finishing quest
 * calls CompleteQuest, which hands out a completion number, adds the configured next quest and
 * moves tracking on. SaveData stores the quests in list order with the tracked ones as indices,
 * and LoadData replays them through the same add path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Game.Tutorials;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Quest;

/// <summary>
/// Representation of ScriptObject stored QuestData with an AddQuestAction requirement to retrieve the QuestConfig
/// </summary>
[SingletonHasGameData]
public class QuestManager : Singleton<QuestManager>
{
    public List<QuestData> Quests => m_quests;
    private List<QuestData> m_quests = new List<QuestData>();
    private QuestData m_trackedMainQuest;
    private QuestData m_trackedSideQuest;
    /// <summary>
    /// Source of CompleteOrder, post-incremented: the first completion gets 0, the second 1.
    /// LoadData counts restored Completed quests so numbering continues after a load.
    /// </summary>
    private int m_completedCount; // To keep track of number of completed quests

    private GameObject m_mainQuestArrowIndicator;
    private GameObject m_sideQuestArrowIndicator;

    // To Tracked Quest
    public QuestData GetTrackedMainQuest()
    {
        return m_trackedMainQuest;
    }

    public bool IsTrackingMainQuest()
    {
        return m_trackedMainQuest != null;
    }

    public QuestData GetTrackedSideQuest()
    {
        return m_trackedSideQuest;
    }

    public bool IsTrackingSideQuest()
    {
        return m_trackedSideQuest != null;
    }

    /// <summary>
    /// False when no manager instance exists or the quest is not in the list, e.g. a quest kept
    /// from before Clear.
    /// </summary>
    public static bool IsQuestValid(QuestData questData)
    {
        if (Singleton<QuestManager>.Instance == null || !Singleton<QuestManager>.Instance.m_quests.Contains(questData))
            return false;
        return true;
    }

    /// <summary>
    /// Quests are destroyed before the list is emptied so their PLAYER_CREATED listeners are
    /// removed; the arrow indicator fields are not reset, so later tracking reuses them.
    /// </summary>
    public void Clear()
    {
        foreach (var quest in m_quests)
        {
            quest.DestroyQuest();
        }

        m_quests.Clear();

        m_trackedMainQuest = null;
        m_trackedSideQuest = null;
        m_completedCount = 0;

        // reseted and cleared my vars
        EventBus.Dispatch(QuestEvents.ALL_QUEST_CLEAR);
        EventBus.Dispatch<QuestData>(QuestEvents.TRACKED_MAINQUEST_CHANGED, null);
    }

    /// <summary>
    /// Add a new untracked tutorial quest and activate its current objectives
    /// </summary>
    /// <param name="config">TutorialQuestConfig</param>
    public void AddTutorialQuest(TutorialQuestConfig config)
    {
        // Looks the config up by id in the object database and adds it untracked; a null lookup
        // logs an error and adds nothing.
        InternalAddQuest(config.Id, false, true);
    }

    /// <summary>
    /// Public function to add Active QuestData. It is tracked when no uncompleted quest of its category is tracked.
    /// </summary>
    /// <param name="questConfig">QuestConfig</param>
    /// <returns></returns>
    public bool TryAddQuest(QuestConfig questConfig)
    {
        // E.g. while an Active main quest is tracked, a new main quest is added untracked;
        // tutorial and other categories are never tracked here. Returns false for a null or
        // duplicate config.
        bool tracked = false;
        if (questConfig.QuestCategory == QuestCategory.MainQuest)
            tracked = m_trackedMainQuest == null || m_trackedMainQuest.IsCompleted();
        else if (questConfig.QuestCategory == QuestCategory.SideQuest)
            tracked = m_trackedSideQuest == null || m_trackedSideQuest.IsCompleted();

        return InternalAddQuest(questConfig, tracked, true) != null;
    }

    private QuestData InternalAddQuest(ConfigId questId, bool tracked, bool activateObjectives = true)
    {
        QuestConfig config = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<QuestConfig>(questId);
        return InternalAddQuest(config, tracked, activateObjectives);
    }

    private QuestData InternalAddQuest(QuestConfig questConfig, bool tracked, bool activateObjectives = true)
    {

        if (questConfig == null)
        {
            Debug.LogError("QuestConfig invalid");
            return null;
        }

        // Compared by config reference, so each config yields at most one QuestData.
        if (m_quests.Find(existQuest => existQuest.QuestConfig == questConfig) != null)
        {
            Debug.LogError("QuestConfig duplicated for: " + questConfig.QuestNameLoc);
            return null;
        }

        QuestData questData = (questConfig.QuestCategory == QuestCategory.Tutorial)
                            ? new TutorialQuestData(questConfig)
                            : new QuestData(questConfig);
        m_quests.Add(questData);

        // Runs after the Add, so AddOrder is the 1-based list position.
        questData.Initialize(m_quests.Count);

        bool setTracked = false;
        // Decided from the status right after Initialize, before any saved status is applied, and
        // before objectives are activated, so the tracking event comes first.
        if (tracked && questData.QuestStatus == QuestStatus.Active)
        {
            setTracked = TrySetTrackedQuest(questData);
        }

        if (activateObjectives)
        {
            questData.ActivateCurrentQuestObjectives();
        }

        if(questConfig.QuestCategory != QuestCategory.Tutorial)
            EventBus.Dispatch<QuestData>(QuestEvents.QUEST_ADDED, questData);

        // Fires for a side quest left untracked, whether tracking was never requested or was
        // refused.
        if (!setTracked && questData.QuestCategory == QuestCategory.SideQuest)
            EventBus.Dispatch<QuestData>(QuestEvents.UNTRACKED_SIDEQUEST_ADDED, questData);

        return questData;
    }

    /// <summary>
    /// Public function to set QuestData as tracking, will ignore tracking if quest is already completed
    /// </summary>
    /// <param name="questData">QuestData</param>
    /// <returns></returns>
    public bool TrySetTrackedQuest(QuestData questData)
    {
        if (questData == null)
            return false;

        if(questData != null)
        {
            if(questData.QuestStatus == QuestStatus.Completed)
            {
                Debug.LogError("Trying to Track a Completed Quest!");
                return false;
            }
        }

        if (questData.QuestCategory == QuestCategory.MainQuest)
        {
            if (m_trackedMainQuest != questData)
            {
                m_trackedMainQuest = questData;

                EventBus.Dispatch(QuestEvents.TRACKED_MAINQUEST_CHANGED, m_trackedMainQuest);

                CreateArrowIndicator(QuestCategory.MainQuest);

                return true;
            }
        }

        if (questData.QuestCategory == QuestCategory.SideQuest)
        {
            if (m_trackedSideQuest != questData)
            {
                m_trackedSideQuest = questData;

                EventBus.Dispatch(QuestEvents.TRACKED_SIDEQUEST_CHANGED, m_trackedSideQuest);

                CreateArrowIndicator(QuestCategory.SideQuest);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Creation of the Arrow Indicator base on question category
    /// </summary>
    /// <param name="questCategory">Quest Category</param>
    public void CreateArrowIndicator(QuestCategory questCategory)
    {
        if (questCategory == QuestCategory.MainQuest)
        {
            if (m_mainQuestArrowIndicator == null)
            {
                m_mainQuestArrowIndicator = GameObject.Instantiate(SingletonScriptableObject<QuestSystemConfiguration>.Instance.ArrowIndicatorPrefab);
                ArrowIndicatorLogic arrowIndicatorLogic = m_mainQuestArrowIndicator.GetComponent<ArrowIndicatorLogic>();
                if (arrowIndicatorLogic)
                    arrowIndicatorLogic.SetArrowIndicatorType(ArrowIndicatorType.MainQuest);
            }

        }
        else if (questCategory == QuestCategory.SideQuest)
        {
            if (m_sideQuestArrowIndicator == null)
            {
                m_sideQuestArrowIndicator = GameObject.Instantiate(SingletonScriptableObject<QuestSystemConfiguration>.Instance.ArrowIndicatorSideQuestPrefab);
                ArrowIndicatorLogic arrowIndicatorLogic = m_sideQuestArrowIndicator.GetComponent<ArrowIndicatorLogic>();
                if(arrowIndicatorLogic)
                    arrowIndicatorLogic.SetArrowIndicatorType(ArrowIndicatorType.SideQuest);
            }

        }
    }

    /// <summary>
    /// To be called by QuestData, don't use to mark a quest as completed!
    /// </summary>
    /// <param name="completedQuest">OnQUestCompleted</param>
    /// <param name="nextQuestConfig">QuestConfig is any next quest exists</param>
    /// <returns></returns>
    public int CompleteQuest(QuestData completedQuest, QuestConfig nextQuestConfig)
    {
        if (!m_quests.Contains(completedQuest))
        {
            Debug.LogError("A quest unknown to QuestManager completed!");
            return 0;
        }

        int thisCompleteOrder = m_completedCount++;
        if (completedQuest == m_trackedMainQuest)
        {
            // The next quest is added with tracking requested directly, bypassing TryAddQuest's
            // check, so an Active next quest takes over its category's slot; an Active main one
            // replaces the completed quest here and the fallback below is skipped.
            if (nextQuestConfig != null)
                InternalAddQuest(nextQuestConfig, true, true);
            if (m_trackedMainQuest == null || m_trackedMainQuest.IsCompleted())
            {
                // Fallback is the first Active main quest in add order; failing that, the
                // assignment inside the call clears the slot and sends null with the event.
                var mainQuestNextToComplete = m_quests.Find(quest => { return quest.QuestCategory == QuestCategory.MainQuest && quest.QuestStatus == QuestStatus.Active; });
                if (mainQuestNextToComplete != null)
                {
                    TrySetTrackedQuest(mainQuestNextToComplete);
                }
                else {
                    EventBus.Dispatch<QuestData>(QuestEvents.TRACKED_MAINQUEST_CHANGED, this.m_trackedMainQuest = null);
                }
            }
        }
        else if (completedQuest == m_trackedSideQuest)
        {
            // Same steps as the main-quest branch, for the side-quest slot.
            if (nextQuestConfig != null)
                InternalAddQuest(nextQuestConfig, true, true);
            if (m_trackedSideQuest == null || m_trackedSideQuest.IsCompleted())
            {
                var sideQuestNextToComplete = m_quests.Find(quest => { return quest.QuestCategory == QuestCategory.SideQuest && quest.QuestStatus == QuestStatus.Active; });
                if (sideQuestNextToComplete != null)
                {
                    TrySetTrackedQuest(sideQuestNextToComplete);
                }
                else {
                    EventBus.Dispatch<QuestData>(QuestEvents.TRACKED_SIDEQUEST_CHANGED, this.m_trackedSideQuest = null);
                }
            }
        }
        else if (nextQuestConfig != null)
        {
            // Untracked quests (tutorials, side quests added while another was tracked) go on to
            // their next quest as well, tracked or not as any newly added quest.
            TryAddQuest(nextQuestConfig);
        }
        return thisCompleteOrder;
    }

    #region Manager Save and Load
    public QuestManagerSave SaveData()
    {
        // -1 marks an empty slot; otherwise the value is the quest's index in the save list, which
        // matches its position in m_quests.
        int mainTrackedIndex = -1;
        int sideTrackedIndex = -1;
        List<QuestSave> newQuestSaves = new List<QuestSave>(m_quests.Count);
        foreach (QuestData quest in m_quests)
        {
            if (quest == m_trackedMainQuest)
            {
                mainTrackedIndex = newQuestSaves.Count;
            }
            else if (quest == m_trackedSideQuest)
            {
                sideTrackedIndex = newQuestSaves.Count;
            }
            newQuestSaves.Add(quest.SaveData());
        }

        QuestManagerSave newManagerSaveData = new QuestManagerSave()
        {
            Quests = newQuestSaves,
            TrackedMainQuestIndex = mainTrackedIndex,
            TrackedSideQuestIndex = sideTrackedIndex
        };

        return newManagerSaveData;
    }

    public void LoadData(QuestManagerSave data)
    {

        // Expects an empty manager, e.g. after Clear: quests already present are rejected as
        // duplicates and their saves are not applied.
        for (int i = 0; i < data.Quests.Count; i++)
        {
            QuestSave questSave = data.Quests[i]; // Shortterm var

            // Checking through Dictionary
            QuestData questData = InternalAddQuest(questSave.ConfigId, (i == data.TrackedMainQuestIndex || i == data.TrackedSideQuestIndex), false);

            if (questData != null)
            {
                questData.LoadData(questSave);

                if (questData.QuestStatus == QuestStatus.Completed)
                {
                    m_completedCount++;
                }
            }
            else
            {
                Debug.LogError("Could not load Quest for ConfigID: " + questSave.ConfigId);
            }
        }
    }
    #endregion

    /// <summary>
    /// There is no null check on the tracked quest, so call only while IsTrackingMainQuest or
    /// IsTrackingSideQuest holds for that category; other categories give null.
    /// </summary>
    public GameObject GetNearestQuestMarker(QuestCategory questCategory)
    {
        if(questCategory == QuestCategory.MainQuest)
        {
            return m_trackedMainQuest.GetNearestQuestMarker();
        }
        else if(questCategory == QuestCategory.SideQuest)
        {
            return m_trackedSideQuest.GetNearestQuestMarker();
        }

        return null;
    }

    public bool HasActiveQuest(QuestConfig questConfig)
    {
        return CheckQuestStatus(questConfig, QuestStatus.Active);
    }

    public bool HasCompletedQuest(QuestConfig questConfig)
    {
        return CheckQuestStatus(questConfig, QuestStatus.Completed);
    }

    /// <summary>
    /// Matches by config reference; true at the first quest with both that config and that status.
    /// </summary>
    private bool CheckQuestStatus(QuestConfig questConfig, QuestStatus questStatus)
    {
        foreach (var quest in m_quests)
        {
            if (quest.QuestConfig == questConfig && quest.QuestStatus == questStatus)
                return true;
        }

        return false;
    }

    public bool HasInactiveQuestObjective(QuestObjectiveConfig questObjectiveConfig)
    {
        return CheckQuestObjectiveStatus(questObjectiveConfig, QuestObjectiveStatus.Inactive, false);
    }

    public bool HasActiveQuestObjective(QuestObjectiveConfig questObjectiveConfig)
    {
        return CheckQuestObjectiveStatus(questObjectiveConfig, QuestObjectiveStatus.Active, true);
    }

    public bool HasCompletedQuestObjective(QuestObjectiveConfig questObjectiveConfig)
    {
        return CheckQuestObjectiveStatus(questObjectiveConfig, QuestObjectiveStatus.Completed, false);
    }

    public bool HasHiddenQuestObjective(QuestObjectiveConfig questObjectiveConfig)
    {
        return CheckQuestObjectiveStatus(questObjectiveConfig, QuestObjectiveStatus.Hidden, true);
    }

    /// <summary>
    /// Active and Hidden queries pass questActiveCheck, limiting the search to quests whose status
    /// is Active; Inactive and Completed queries search every quest, including completed ones,
    /// whose objectives QuestData.LoadData marks Completed. A null config logs an error and gives
    /// false.
    /// </summary>
    private bool CheckQuestObjectiveStatus(QuestObjectiveConfig questObjectiveConfig, QuestObjectiveStatus questObjectiveStatus, bool questActiveCheck)
    {
        if (questObjectiveConfig == null)
        {
            Debug.LogError("Checking status of null QuestObjectiveConfig");
            return false;
        }

        foreach (var quest in m_quests)
        {
            if ((!questActiveCheck || (questActiveCheck && quest.IsActive())))
            {
                QuestObjectiveData targetObjective = quest.GetQuestObjectiveData(questObjectiveConfig.Id);
                if(targetObjective != null)
                    if (targetObjective.QuestObjectiveStatus == questObjectiveStatus)
                        return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tears down all quests when the manager is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        Clear();
    }
}
