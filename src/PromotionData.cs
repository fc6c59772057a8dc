/*
 * Runtime state of one promotion rank. It builds one objective instance per configured objective,
 * tracks the rank's status, and controls the listener for objective completion. SetPromotionStatus
 * pushes the new status to every objective and adds or removes the PROMOTIONOBJECTIVE_COMPLETED
 * listener depending on the old and new status. On completion it runs the configured actions, asks
 * PromotionManager to activate the next rank, and dispatches PROMOTION_COMPLETED. Objective
 * completions only dispatch a progression update; the rank itself completes through
 * CompletePromotion. SaveData and LoadData round-trip the status and the per-objective saves,
 * which are matched by config id.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.Promotion;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PromotionData : IDisposable
{
    private PromotionConfig m_promotionConfig;
    /// <summary>
    /// Position of this rank in the manager's list, assigned at construction.
    /// </summary>
    private int m_promotionIndex;

    // Current Status of track.
    private PromotionStatus m_promotionStatus;

    public PromotionConfig PromotionConfig => m_promotionConfig;

    // ALl the promotion objectives inside the rank.
    private List<PromotionObjectiveData> m_promotionObjectives = new List<PromotionObjectiveData>();
    // getter for all of the objectives.
    public List<PromotionObjectiveData> AllPromotionObjectives => m_promotionObjectives;

    /// <summary>
    /// Holds the same objectives keyed by config id, which LoadData uses to route each objective
    /// save; Add throws if two objectives share a config id.
    /// </summary>
    private Dictionary<ConfigId, PromotionObjectiveData> m_promotionObjectivesByConfigId = new Dictionary<ConfigId, PromotionObjectiveData>();

    public PromotionStatus PromotionStatus => m_promotionStatus;
    public bool IsActive => m_promotionStatus == PromotionStatus.Active;
    public bool IsCompleted => m_promotionStatus == PromotionStatus.Completed;

    public GeneralInfo PromotionInfo => m_promotionConfig.PromotionInfo;

    public Sprite HighlightIcon => m_promotionConfig.HighlightIcon;
    public Sprite SelectedIcon => m_promotionConfig.SelectedIcon;

    public int PromotionIndex => m_promotionIndex;

    public PromotionData(PromotionConfig promotionConfig, int promotionIndex)
    {
        m_promotionConfig = promotionConfig;
        m_promotionIndex = promotionIndex;

        // Each objective config creates its own data instance through its
        // CreatePromotionObjectiveData override.
        for (int i = 0; i < m_promotionConfig.PromotionObjectives.Count; ++i)
        {
            PromotionObjectiveConfig promotionObjectiveConfig = m_promotionConfig.PromotionObjectives[i];
            PromotionObjectiveData promotionObjectiveData = promotionObjectiveConfig.CreatePromotionObjectiveData(promotionObjectiveConfig);

            m_promotionObjectives.Add(promotionObjectiveData);
            m_promotionObjectivesByConfigId.Add(promotionObjectiveData.PromotionObjectiveConfig.Id, promotionObjectiveData);
        }
    }

    public void Dispose()
    {
        // Only the Active status has the objective-completed listener registered, so only that
        // case removes it.
        switch (m_promotionStatus)
        {
            case PromotionStatus.Active:
                EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
                break;

            case PromotionStatus.Inactive:
                break;
            case PromotionStatus.Completed:
                break;

            default:
                break;
        }

        // Each objective removes its own listeners if it is active, and the list is then emptied.
        for (int i = 0, count = m_promotionObjectives.Count; i < count; ++i)
        {
            m_promotionObjectives[i].Dispose();
        }
        m_promotionObjectives.Clear();
    }

    public float GetNormalizedProgress()
    {
        int completed = 0;
        int total = m_promotionObjectives.Count;

        for (int i = 0; i < total; ++i)
        {
            completed += m_promotionObjectives[i].IsCompleted ? 1 : 0;
        }

        // E.g. 2 of 5 objectives completed gives 0.4.
        return (float)completed / total;
    }

    public int GetCompletedAmount()
    {
        int completed = 0;

        for (int i = 0; i < m_promotionObjectives.Count; ++i)
        {
            completed += m_promotionObjectives[i].IsCompleted ? 1 : 0;
        }

        return completed;
    }

    /// <summary>
    /// Truncates the name to characterLimit characters and appends an ellipsis, so the result can
    /// be three characters longer than the limit; e.g. a limit of 5 on "Apprentice" gives
    /// "Appre...".
    /// </summary>
    public string GetPromotionName(int characterLimit)
    {
        string name = PromotionInfo.Name;

        if (name.Length > characterLimit)
        {
            name = name.Substring(0, characterLimit);
            name += "...";
        }

        return name;
    }

    public void SetPromotionStatus(PromotionStatus promotionStatus, bool triggerCompletion = true)
    {
        // The old status is kept so that the listener changes only on a transition into or out of
        // Active.
        PromotionStatus oldStatus = m_promotionStatus;

        m_promotionStatus = promotionStatus;

        // Objectives receive the same status with registerEvents true, so Active registers their
        // game-event listeners and Completed removes them.
        for (int i = 0; i < m_promotionObjectives.Count; i++)
        {
            m_promotionObjectives[i].SetStatus(promotionStatus, true);
        }

        switch (promotionStatus)
        {
            case PromotionStatus.Inactive:
                if (oldStatus == PromotionStatus.Active)
                {
                    EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
                }
                break;

            case PromotionStatus.Active:
                // only register the event listener if the previous state is not 'active'
                if (oldStatus != PromotionStatus.Active)
                {
                    EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
                }
                break;

            case PromotionStatus.Completed:
                if (oldStatus == PromotionStatus.Active)
                {
                    EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
                }
                break;
        }


        // Passing triggerCompletion false sets Completed silently, as the manager does for the
        // first rank, and skips the actions, the next-rank activation and the event. Otherwise the
        // actions run first, the manager then moves its index on, and PROMOTION_COMPLETED is
        // dispatched last.
        if (triggerCompletion && m_promotionStatus == PromotionStatus.Completed)
        {
            // execute completion actions
            ExecutePromotionCompletedActions();

            // notify promotion manager the completion and make it execute next promotion level
            Singleton<PromotionManager>.Instance.ActivateNextPromotion();

            // dispatch promotion completed event.
            EventBus.Dispatch(PromotionEvents.PROMOTION_COMPLETED, this);
        }
    }

    /// <summary>
    /// Does nothing unless every objective is Completed; a promotion with no objectives completes
    /// at once.
    /// </summary>
    public void CompletePromotion()
    {
        if (AreAllPromotionObjectivesCompleted())
        {
            SetPromotionStatus(PromotionStatus.Completed);
        }
    }

    private void ExecutePromotionCompletedActions()
    {
        ActionSystem.ExecuteActionConfigs(m_promotionConfig.name, m_promotionConfig.PromotionCompletedActions);
    }

    private bool AreAllPromotionObjectivesCompleted()
    {
        for (int i = 0; i < m_promotionObjectives.Count; i++)
        {
            if (m_promotionObjectives[i].PromotionObjectiveStatus != PromotionStatus.Completed)
            {
                return false;
            }
        }

        return true;
    }

    private void OnPromotionObjectiveCompleted(PromotionObjectiveData promotionObjectiveData)
    {
        // The event is global, so each active promotion receives every objective completion and
        // ignores those not in its own list.
        if (m_promotionObjectives.Contains(promotionObjectiveData))
        {
            // This only announces progress; the promotion stays Active until CompletePromotion is
            // called.
            if (AreAllPromotionObjectivesCompleted())
            {
                // if all objectives are completed, notify that Promotion as been updated.
                EventBus.Dispatch(PromotionEvents.PROMOTION_PROGRESSION_UPDATED, this);
            }
        }
    }


    #region DEBUG

    private void DebugSyncCheck()
    {
        for (int i = 0; i < m_promotionObjectives.Count; ++i)
        {
        }

        foreach (KeyValuePair<ConfigId, PromotionObjectiveData> pair in m_promotionObjectivesByConfigId)
        {
        }
    }
    #endregion // DEBUG

    #region Persistence

    /// <summary>
    /// Objective saves keep the list order and carry their config ids for matching on load.
    /// </summary>
    public PromotionSave SaveData()
    {
        // Preallocate List Size
        List<PromotionObjectiveSave> promotionObjectives = new List<PromotionObjectiveSave>(m_promotionObjectives.Count);
        foreach (PromotionObjectiveData objective in m_promotionObjectives)
        {
            promotionObjectives.Add(objective.SaveData());
        }

        return new PromotionSave
        {
            ConfigId = m_promotionConfig.Id,
            Status = m_promotionStatus,
            Objectives = promotionObjectives,
        };
    }

    public void LoadData(PromotionSave save)
    {
        // The status is assigned directly rather than through SetPromotionStatus, so completion
        // actions and manager calls do not run on load.
        m_promotionStatus = save.Status;

        // Completed ranks ignore the saved objective entries and mark every objective Completed
        // without touching listeners.
        if (m_promotionStatus == PromotionStatus.Completed)
        {
            // Set all objectives to completed
            foreach (PromotionObjectiveData objective in AllPromotionObjectives)
            {
                // Don't register the completion events since they are already completed
                objective.SetStatus(PromotionStatus.Completed, false);
            }
        }
        else if (m_promotionStatus == PromotionStatus.Active)
        {
            foreach (PromotionObjectiveSave objective in save.Objectives)
            {
                ConfigId configId = objective.ConfigId;
                // Saves for objectives that are no longer in the config are logged and skipped.
                if (m_promotionObjectivesByConfigId.ContainsKey(configId))
                {
                    m_promotionObjectivesByConfigId[configId].LoadData(objective);
                }
                else
                {
                    Debug.LogWarning("Could not load Promotion Objectives for ConfigID: " + configId);
                }
            }

            // Set any missing objectives to active
            foreach (PromotionObjectiveData objective in AllPromotionObjectives)
            {
                // Objectives still Inactive after loading, such as those with no matching save
                // entry, are activated and register their listeners.
                if (objective.PromotionObjectiveStatus == PromotionStatus.Inactive)
                {
                    objective.SetStatus(PromotionStatus.Active);
                }
            }
        }

        // Listen for active objective status since all objectives start as inactive
        if (m_promotionStatus == PromotionStatus.Active)
        {
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
        }
    }

    #endregion // Persistence
}
