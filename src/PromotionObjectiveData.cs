/*
 * Base runtime state for one promotion objective: its status, a completion count, and hooks that
 * let subclasses subscribe to game events. SetStatus controls listener registration, with Active
 * registering and Completed unregistering. CompletePromotionObjective moves an active objective to
 * Completed, runs the subclass hook, dispatches PROMOTIONOBJECTIVE_COMPLETED and sets the count to
 * its maximum. Counts change only while the objective is Active, and SaveData and LoadData
 * round-trip the status and the count.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Localization;
using System;
using UnityEngine;
using Oblelin.Game.Promotion;

public abstract class PromotionObjectiveData : IDisposable
{
    protected PromotionObjectiveConfig m_promotionObjectiveConfig;
    public virtual PromotionObjectiveConfig PromotionObjectiveConfig => m_promotionObjectiveConfig;

    private PromotionStatus m_promotionObjectiveStatus;
    protected int m_completionCount = 0; // zero means we haven't completed the objective yet.
    
    public bool ShowPromotionCompletionCounter => m_promotionObjectiveConfig.ShowPromotionCompletionCounter;
    public PromotionStatus PromotionObjectiveStatus => m_promotionObjectiveStatus;

    public bool IsCompleted => m_promotionObjectiveStatus == PromotionStatus.Completed;
    public bool IsActive => m_promotionObjectiveStatus == PromotionStatus.Active;

    public int CompletionCount => m_completionCount;
    public virtual int MaxCompletionCount => 1;
    /// <summary>
    /// This has no setter and no initializer, so it is 0 unless a subclass overrides it, which
    /// makes NormalizedProgress 1.
    /// </summary>
    public virtual int RequiredCompletionCount { get; }

    public float NormalizedProgress
    {
        get
        {
            // A zero or negative requirement counts as full progress; otherwise e.g. 3 of 4 gives
            // 0.75, and counts past the requirement clamp to 1.
            if (RequiredCompletionCount <= 0)
            {
                return 1f;
            }

            return Mathf.Clamp01((float)CompletionCount / (float)RequiredCompletionCount);
        }
    }

    public PromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig)
    {
        m_promotionObjectiveConfig = promotionObjectiveConfig;
    }

    // Used in debug widget
    public string GetPromotionDebugObjectiveName(int characterLimit)
    {
        string name = m_promotionObjectiveConfig.TextLockPack.ToString();

        if (name.Length > characterLimit)
        {
            name = name.Substring(0, characterLimit);
            name += "...";
        }

        return name;
    }

    /// <summary>
    /// With registerEvents false only the status changes, as when loading a completed promotion;
    /// Inactive never touches listeners.
    /// </summary>
    public virtual void SetStatus(PromotionStatus promotionObjectiveStatus, bool registerEvents = true)
    {
        m_promotionObjectiveStatus = promotionObjectiveStatus;

        if (!registerEvents)
        {
            return;
        }
        else if (m_promotionObjectiveStatus == PromotionStatus.Active)
        {
            RegisterEvents();
        }
        else if (m_promotionObjectiveStatus == PromotionStatus.Completed)
        {
            UnregisterEvents();
        }
    }

    public void CompletePromotionObjective()
    {
        // Only an active objective can complete, so repeated completion events are ignored.
        if (!IsActive)
        {
            return;
        }

        SetStatus(PromotionStatus.Completed);
        OnPromotionObjectiveCompleted();
        EventBus.Dispatch(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, this);
        // The count is set after the dispatch, so listeners of PROMOTIONOBJECTIVE_COMPLETED still
        // see the previous count.
        m_completionCount = MaxCompletionCount;
    }

    protected virtual void OnPromotionObjectiveCompleted()
    {
    }

    /// <summary>
    /// Both count setters ignore calls while the objective is not Active, and they notify through
    /// PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED.
    /// </summary>
    protected void IncreaseCompletionCount(int increase = 1)
    {
        if (m_promotionObjectiveStatus != PromotionStatus.Active)
        {
            return;
        }

        m_completionCount += increase;

        EventBus.Dispatch(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, this);
    }

    protected void SetCompletionCount(int completionCount)
    {
        if (m_promotionObjectiveStatus != PromotionStatus.Active)
        {
            return;
        }

        m_completionCount = completionCount;

        EventBus.Dispatch(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, this);
    }

    protected abstract void RegisterEvents();
    protected abstract void UnregisterEvents();

    protected virtual void RetroactiveCompletionCheck() { }

    #region Persistence

    public PromotionObjectiveSave SaveData()
    {
        return new PromotionObjectiveSave
        {
            ConfigId = m_promotionObjectiveConfig.Id,
            Status = m_promotionObjectiveStatus,
            CompletionCount = m_completionCount
        };
    }

    public void LoadData(PromotionObjectiveSave save)
    {
        m_completionCount = save.CompletionCount;
        // The count is restored first; SetStatus then registers listeners when the saved status is
        // Active.
        SetStatus(save.Status);
    }
    #endregion // Persistance

    public void Dispose()
    {
        // Only Active objectives hold listeners, so other statuses need no cleanup.
        if (m_promotionObjectiveStatus == PromotionStatus.Active)
        {
            UnregisterEvents();
        }
    }
}
