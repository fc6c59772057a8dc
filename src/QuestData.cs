/*
 * Holds the runtime state of one quest built from a QuestConfig: its objectives, a progress level
 * choosing which of them are current, and a status. Initialize turns each configured objective
 * into a QuestObjectiveData indexed both by config id and by required progress level, and
 * ActivateCurrentQuestObjectives then activates the set for the current level, which is 0 on a new
 * quest. UpdateQuestStatus advances the quest: a fully Completed level runs that level's
 * configured actions and activates the next one. Once every objective is Completed the quest
 * becomes Completed, notifying QuestManager and running its completion actions. SaveData and
 * LoadData copy this state to and from a QuestSave.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Assertions;
using Oblelin.Engine.Database;
using Oblelin.Engine;
using Oblelin.Game.Quest;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Unity.Properties;

public class QuestData
{
	[CreateProperty]
	private QuestConfig m_questConfig;
	public QuestConfig QuestConfig => m_questConfig;
	public QuestCategory QuestCategory => m_questConfig.QuestCategory;
	public int AddOrder { get; private set; }
	public int CompleteOrder { get; private set; }

	[CreateProperty]
	private List<QuestObjectiveData> m_questObjectives = new List<QuestObjectiveData>();
	/// <summary>
	/// Objectives grouped by QuestProgressLevelRequired. Count doubles as the number of levels in
	/// HasNextQuestSet, MaxQuestProgressLevel and the guards below, which fits levels numbered 0,
	/// 1, 2 without gaps: with levels {0, 1}, Count is 2 and HasNextQuestSet turns false only once
	/// the level reaches 2.
	/// </summary>
	private Dictionary<int, List<QuestObjectiveData>> m_questObjectivesByProgressLevel = new Dictionary<int, List<QuestObjectiveData>>();
	private Dictionary<ConfigId, QuestObjectiveData> m_questObjectivesByQuestConfigId = new Dictionary<ConfigId, QuestObjectiveData>();

	public List<QuestObjectiveData> AllQuestObjectives => m_questObjectives;
	/// <summary>
	/// Throws KeyNotFoundException when the current level has no set, e.g. after advancing past the
	/// last one.
	/// </summary>
	public IReadOnlyList<QuestObjectiveData> CurrentQuestObjectives => m_questObjectivesByProgressLevel[m_questProgressLevel];
	/// <summary>
	/// Returns null for an id outside this quest; QuestManager's objective queries rely on that to
	/// skip other quests.
	/// </summary>
	public QuestObjectiveData GetQuestObjectiveData(ConfigId questObjectiveID)
	{
		if (m_questObjectivesByQuestConfigId.ContainsKey(questObjectiveID))
			return m_questObjectivesByQuestConfigId[questObjectiveID];
		return null;
	}

	private QuestStatus m_questStatus;
	public QuestStatus QuestStatus => m_questStatus;
	public bool IsActive() => m_questStatus == QuestStatus.Active;
	public bool IsCompleted() => m_questStatus == QuestStatus.Completed;

	public bool HasNextQuestSet => m_questProgressLevel < m_questObjectivesByProgressLevel.Count;

	private int m_questProgressLevel = 0;
	public int QuestProgressLevel => m_questProgressLevel;
	public int MaxQuestProgressLevel => m_questObjectivesByProgressLevel.Count;
	/// <summary>
	/// The PLAYER_CREATED listener stays registered until DestroyQuest removes it.
	/// </summary>
	public QuestData(QuestConfig questConfig)
	{
		m_questConfig = questConfig;
		EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
    }

	/// <summary>
	/// The manager only instantiates an arrow when it holds none for the category, so repeated
	/// player spawns reuse an existing one.
	/// </summary>
	private void OnPlayerCreated()
	{
		Singleton<QuestManager>.Instance.CreateArrowIndicator(QuestCategory);
    }

    /// <summary>
    /// Call once after construction: a repeated call, or two objectives sharing a config id, makes
    /// Dictionary.Add throw ArgumentException. QuestManager passes its list count after adding, so
    /// the first quest gets AddOrder 1.
    /// </summary>
    public void Initialize(int addOrder)
	{
		AddOrder = addOrder;

		// Quest Objectives
		for (int i = 0; i < m_questConfig.QuestObjectives.Count; i++)
		{
			QuestObjectiveData questObjectiveData = m_questConfig.QuestObjectives[i].CreateQuestObjectiveData();
			questObjectiveData.SetQuestDataReference(this);
			m_questObjectives.Add(questObjectiveData);
            m_questObjectivesByQuestConfigId.Add(questObjectiveData.QuestObjectiveConfig.Id, questObjectiveData);

			int progressLevelRequired = questObjectiveData.QuestProgressLevelRequired;
			if (m_questObjectivesByProgressLevel.TryGetValue(progressLevelRequired, out var val))
				val.Add(questObjectiveData);
			else
			{
				m_questObjectivesByProgressLevel[progressLevelRequired] = new List<QuestObjectiveData>();
				m_questObjectivesByProgressLevel[progressLevelRequired].Add(questObjectiveData);
			}
		}
	}

	public string GetQuestName()
    {
		return (string)m_questConfig.QuestNameLoc;
	}

	/// <summary>
	/// With limit 10, a 14-character name becomes its first 10 characters plus "...", 13 characters
	/// in all; names of 10 or fewer characters are returned unchanged.
	/// </summary>
	public string GetQuestName(int characterLimit)
	{
		string questName = (string)m_questConfig.QuestNameLoc;
		// Truncates quest name to exclude added 3 dots "..." when truncation is required
		if (questName.Length > characterLimit)
		{
			questName = questName.Substring(0, characterLimit);
			questName = questName + "...";
		}
		return questName;
	}

	#region Cheats and Unit Test
	public void DebugCompleteQuest()
	{
		for (int i = 0; i < m_questObjectives.Count; i++)
		{
			CompleteQuestObjective(m_questObjectives[i]);
		}
	}

	/// <summary>
	/// CurrentQuestObjectives is re-read on every pass, so the loop follows whichever set the
	/// current level maps to at that moment.
	/// </summary>
	public void DebugCompleteCurrentQuestObjectives()
	{
		for (int i = 0; i < CurrentQuestObjectives.Count; i++)
		{
			CompleteQuestObjective(CurrentQuestObjectives[i]);
		}
	}

	public void DebugCompleteQuestObjective(int questObjectiveIndex)
	{
		if (CurrentQuestObjectives.Count > questObjectiveIndex)
		{
			CompleteQuestObjective(CurrentQuestObjectives[questObjectiveIndex]);
		}
    }

	/// <summary>
	/// Only the first Active objective is completed; objectives in any other status are passed
	/// over.
	/// </summary>
	public void DebugCompleteOneQuestObjective()
    {
		IReadOnlyList<QuestObjectiveData> questObjectiveDatas = CurrentQuestObjectives;
		for (int i = 0, count = questObjectiveDatas.Count; i < count; i++)
		{
			if (questObjectiveDatas[i].QuestObjectiveStatus == QuestObjectiveStatus.Active)
			{
				CompleteQuestObjective(questObjectiveDatas[i]);
				return;
			}
		}
    }
    #endregion

    /// <summary>
    /// Past the last level it falls back to the highest set, so final-level objectives still count
    /// as current.
    /// </summary>
    public bool IsInCurrentObjective(QuestObjectiveData objectiveData)
    {
		List<QuestObjectiveData> questObjectiveDatas = HasNextQuestSet ? m_questObjectivesByProgressLevel[m_questProgressLevel] : m_questObjectivesByProgressLevel[m_questObjectivesByProgressLevel.Count - 1];
		return questObjectiveDatas.Contains(objectiveData);
	}

	public IReadOnlyList<QuestObjectiveData> GetQuestSet(int progressLevel)
    {
		if (m_questObjectivesByProgressLevel.ContainsKey(progressLevel))
			return m_questObjectivesByProgressLevel[progressLevel];

		Debug.LogError(string.Format("quest_{0} doesnt not have objective set for progress level_{1}", QuestConfig.name, progressLevel));
		return null;
	}

	/// <summary>
	/// Skipping Completed objectives keeps the debug helpers from completing one twice.
	/// </summary>
	private void CompleteQuestObjective(QuestObjectiveData questObjective)
	{
		if (questObjective.QuestObjectiveStatus == QuestObjectiveStatus.Completed)
			return;

		questObjective.CompleteQuestObjective();
	}

	
	/// <summary>
	/// Completion side effects run only through here; LoadData writes m_questStatus directly, so
	/// loading a Completed save does not repeat them.
	/// </summary>
	void SetQuestStatus(QuestStatus questStatus)
	{
		m_questStatus = questStatus;
		if (m_questStatus == QuestStatus.Completed)
		{
			OnQuestCompleted();
		}
	}

	/// <summary>
	/// QUEST_COMPLETED listeners run first, then QuestManager assigns CompleteOrder and may add and
	/// track the next quest, and only then do this quest's completion actions run.
	/// </summary>
	protected virtual void OnQuestCompleted()
	{
		EventBus.Dispatch<QuestData>(QuestEvents.QUEST_COMPLETED, this);

		CompleteOrder = Singleton<QuestManager>.Instance.CompleteQuest(this, m_questConfig.NextQuest);
		ExecuteQuestCompletedActions();
	}

	/// <summary>
	/// Example with levels 0 and 1: once level 0's objectives are all Completed while level 1 has
	/// open ones, the quest moves to level 1 and stops. If level 1's objectives were already
	/// Completed, the check below recurses, every objective is now Completed, and the first branch
	/// runs level 1's actions and completes the quest.
	/// </summary>
	public void UpdateQuestStatus() // This is purely status updates
	{
		if (AreAllQuestObjectivesCompleted())
		{
			// The last level never passes through IncreaseProgressLevel, so its completed actions
			// are run here.
			ExecuteCurrentQuestProgressLevelCompletedActions();
			SetQuestStatus(QuestStatus.Completed);
		}
		else if (AreProgressLevelQuestObjectivesCompleted(m_questProgressLevel))
		{
			IncreaseProgressLevel();

			// The objectives of the new progress level may already be completed
			bool allCompleted = true;
			List<QuestObjectiveData> questObjectiveDatas = m_questObjectivesByProgressLevel[m_questProgressLevel];
			for (int i = 0; i < questObjectiveDatas.Count; i++)
			{
				if (!questObjectiveDatas[i].IsCompleted())
				{
					allCompleted = false;
					break;
				}
			}
			if (allCompleted)
				UpdateQuestStatus();
		}
	}

	public void ExecuteCurrentQuestProgressLevelCompletedActions()
	{
		ExecuteQuestProgressLevelCompletedActions(m_questProgressLevel);
	}
	/// <summary>
	/// Every configured entry matching the level runs, in config order, so one level may have
	/// several entries.
	/// </summary>
	protected void ExecuteQuestProgressLevelCompletedActions(int progressLevel)
	{
		for (int i = 0; i < m_questConfig.QuestProgressLevelCompletedActions.Count; i++)
		{
			if (m_questConfig.QuestProgressLevelCompletedActions[i].ProgressLevel == progressLevel)
			{
				ActionSystem.ExecuteActionConfigs(m_questConfig.name + " Progress Level: " + progressLevel.ToString(), m_questConfig.QuestProgressLevelCompletedActions[i].CompletedActions);
			}
		}
	}

	protected void ExecuteQuestCompletedActions()
	{
		ActionSystem.ExecuteActionConfigs(m_questConfig.name + " Completed", m_questConfig.QuestCompletedActions);
	}
    public bool AreAllQuestObjectivesCompleted()
	{
		for (int i = 0; i < m_questObjectives.Count; i++)
		{
			if (m_questObjectives[i].QuestObjectiveStatus != QuestObjectiveStatus.Completed)
				return false;
		}
		return true;
	}

	/// <summary>
	/// An empty set counts as completed; a level with no set throws KeyNotFoundException.
	/// </summary>
	private bool AreProgressLevelQuestObjectivesCompleted(int progressLevel)
	{
		for (int i = 0; i < m_questObjectivesByProgressLevel[progressLevel].Count; i++)
		{
			if (m_questObjectivesByProgressLevel[progressLevel][i].QuestObjectiveStatus != QuestObjectiveStatus.Completed)
				return false;
		}
		return true;
	}

	/// <summary>
	/// The finished level's actions run before the increment so they receive its number; the event
	/// goes out last, after the new set is activated.
	/// </summary>
	public void IncreaseProgressLevel()
	{
		ExecuteQuestProgressLevelCompletedActions(m_questProgressLevel);
		m_questProgressLevel++;
		ActivateCurrentQuestObjectives();
		EventBus.Dispatch<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, this);

	}

	/// <summary>
	/// Only objectives for which IsInactive holds are activated; the rest keep their status.
	/// </summary>
	public void ActivateCurrentQuestObjectives()
	{
		if(m_questObjectivesByProgressLevel.Count <= m_questProgressLevel)
        {
			Debug.LogError(string.Format("Quest: {0} does not have Quest Objective for Progress Level: {1}", m_questConfig.name, m_questProgressLevel), m_questConfig);
			return;
		}

		List<QuestObjectiveData> questObjectiveDatas = m_questObjectivesByProgressLevel[m_questProgressLevel];
		for (int i = 0; i < questObjectiveDatas.Count; i++)
		{
			if (questObjectiveDatas[i].IsInactive())
		 		questObjectiveDatas[i].SetStatus(QuestObjectiveStatus.Active, true, true);
		}
	}

	/// <summary>
	/// Tears down each objective and unregisters the constructor's listener; the quest's status and
	/// level are left as they were.
	/// </summary>
	public void DestroyQuest()
	{
		for(int i = 0; i < m_questObjectives.Count; i++)
        {
			m_questObjectives[i].DestroyQuestObjectiveData();
			m_questObjectives[i].DestroyQuestMarkers();
			m_questObjectives[i].Cancel();
        }
		EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
    }

    #region Debugs
    private void DebugSyncCheck()
    {
		for (int i = 0; i < m_questObjectives.Count; i++)
		{

		}

		foreach (KeyValuePair<ConfigId, QuestObjectiveData> val in m_questObjectivesByQuestConfigId)
		{
		}

		foreach (KeyValuePair<int, List<QuestObjectiveData>> item in m_questObjectivesByProgressLevel)
		{
			for(int i = 0; i < item.Value.Count; i++)
            {

			}
		}
	}
    #endregion


    #region Save and Load
    /// <summary>
    /// Objective saves follow list order, but LoadData matches them back by config id.
    /// </summary>
    public QuestSave SaveData()
	{
		List<QuestObjectiveSave> newObjectiveSaves = new List<QuestObjectiveSave>(m_questObjectives.Count);
		foreach (QuestObjectiveData objective in m_questObjectives)
		{
			newObjectiveSaves.Add(objective.SaveData());
		}

		QuestSave newQuestSave = new QuestSave()
		{
			ConfigId = m_questConfig.Id,
			Progress = m_questProgressLevel,
			Status = m_questStatus,
			Objectives = newObjectiveSaves,
			AddOrder = AddOrder,
			CompleteOrder = CompleteOrder
		};

		return newQuestSave;
	}

	/// <summary>
	/// Fields are written directly, so no events, actions or manager calls happen here, and
	/// Initialize must have built the objectives first. For an Active save the saved level must
	/// have a set or the lookup below throws; statuses other than Completed and Active leave the
	/// objectives as they are.
	/// </summary>
	public void LoadData(QuestSave data)
	{
		m_questProgressLevel = data.Progress;
		m_questStatus = data.Status;
		AddOrder = data.AddOrder;
		CompleteOrder = data.CompleteOrder;
		
		List<QuestObjectiveData> _objectiveQueue = new List<QuestObjectiveData>();

		// Since the quest is not done we need to put the active quests on the correct levels
		if (data.Status == QuestStatus.Completed)
		{
			//Set all objectives under this quest to completed to reflect their status
			foreach (QuestObjectiveData questObjectiveData in AllQuestObjectives)
				questObjectiveData.SetStatus(QuestObjectiveStatus.Completed, false, false);
		}
		else if (data.Status == QuestStatus.Active)
		{
			// Objectives with no matching save keep the state Initialize gave them.
			foreach (QuestObjectiveSave objectiveSave in data.Objectives)
            {
				// Dictionary look up to find correct objective
				if (m_questObjectivesByQuestConfigId.ContainsKey(objectiveSave.ConfigId))
				{
					m_questObjectivesByQuestConfigId[objectiveSave.ConfigId].LoadData(objectiveSave);
				}
				else
				{
					Debug.LogWarning("Could not load QuestObjective: " + objectiveSave.ConfigId + " possibly this objective has been deleted?");
				}
			}

			foreach (QuestObjectiveData questObjective in m_questObjectivesByProgressLevel[data.Progress])
            {
				if(questObjective.QuestObjectiveStatus == QuestObjectiveStatus.Inactive)
                {
					// Show all valid quests for this progress level
					questObjective.SetStatus(QuestObjectiveStatus.Active, false, true);
                }
				else if(questObjective.QuestObjectiveStatus == QuestObjectiveStatus.Hidden)
                {
					_objectiveQueue.Add(questObjective);
                }
            }

			// QuestManager only sees the quests it holds now; during its LoadData that is this
			// quest and those earlier in the save list, so a revealer in a later quest does not
			// yet count as completed.
			foreach(QuestObjectiveData questObjectiveData in _objectiveQueue)
            {
				// Find potential hidden objectives that should be set active once the revealer objective as been completed
				if (Singleton<QuestManager>.Instance.HasCompletedQuestObjective(questObjectiveData.QuestObjectiveConfig.RevealedByQuestObjective))
                {
					questObjectiveData.SetStatus(QuestObjectiveStatus.Active, false, true);
				}
				// Re-apply the hidden status when no active quest reports this objective as hidden
				else if (!Singleton<QuestManager>.Instance.HasHiddenQuestObjective(questObjectiveData.QuestObjectiveConfig))
                {
					questObjectiveData.SetStatus(QuestObjectiveStatus.Hidden, false, true);
                }
			}
		}
	}
	#endregion

	/// <summary>
	/// Among uncompleted current objectives that have a marker object, a higher QuestMarkerPriority
	/// always wins and equal priority goes to the marker nearer the player, so a higher-priority
	/// marker 50 units away beats a lower one 5 units away. The first candidate seeds the choice
	/// and is then compared with itself without effect. Returns null when no candidate exists.
	/// </summary>
	public GameObject GetNearestQuestMarker()
	{
		GameObject chosenMarker = null;

		QuestMarkerPriority questMarkerPriority = QuestMarkerPriority.VeryLow;
		foreach (QuestObjectiveData questObjective in CurrentQuestObjectives)
		{
			if (!questObjective.IsCompleted())
			{
				if (questObjective.GetNearestQuestMarker().QuestMarkerObject == null)
					continue;

				if (chosenMarker == null)
				{
					chosenMarker = questObjective.GetNearestQuestMarker().QuestMarkerObject;
					if (chosenMarker == null)
						continue;
					questMarkerPriority = questObjective.GetNearestQuestMarker().QuestMarkerPriority;
				}

				float distanceOfCurrent = Vector3.Distance(Singleton<GameData>.Instance.Player.transform.position, chosenMarker.transform.position);
				float distanceOfChecking = Vector3.Distance(Singleton<GameData>.Instance.Player.transform.position, questObjective.GetNearestQuestMarker().QuestMarkerObject.transform.position);

				QuestMarkerPriority questMarkerPriorityCheck = questObjective.GetNearestQuestMarker().QuestMarkerPriority;
				if (questMarkerPriorityCheck > questMarkerPriority)
				{
					chosenMarker = questObjective.GetNearestQuestMarker().QuestMarkerObject;
					questMarkerPriority = questObjective.GetNearestQuestMarker().QuestMarkerPriority;
					continue;
				}
				else if (questMarkerPriorityCheck == questMarkerPriority)
				{
					if (distanceOfChecking < distanceOfCurrent)
					{
						chosenMarker = questObjective.GetNearestQuestMarker().QuestMarkerObject;
						questMarkerPriority = questObjective.GetNearestQuestMarker().QuestMarkerPriority;
						continue;
					}
				}
			}
		}

		return chosenMarker;
	}
}
