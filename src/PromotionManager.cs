using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Promotion;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the ordered list of ranks and the index of the rank being worked on. Ranks below that index
/// count as completed.
/// </summary>
[SingletonHasGameData]
public class PromotionManager : Singleton<PromotionManager>
{
    // This is the index of which main track to get / show.
    // Think of it as "Level" or "Rank of Customer".
    private int m_currentTrackPromotionIndex = -1;
    public int CurrentTrackPromotionIndex => m_currentTrackPromotionIndex;

    // this is where all the data goes to.
    private List<PromotionData> m_promotions = new List<PromotionData>();

    // Public getter for all of the promotions
    public IReadOnlyList<PromotionData> Promotions => m_promotions;

    /// <summary>
    /// Rank 0 is pre-completed, so with index 3, ranks 0 to 2 are done and this returns 3.
    /// </summary>
    public int CompletedPromotionAmount => m_currentTrackPromotionIndex;
    public PromotionData TrackingPromotion
    {
        get
        {
            if (m_currentTrackPromotionIndex >= 0 &&
                m_currentTrackPromotionIndex < m_promotions.Count)
            {
                return (m_promotions[m_currentTrackPromotionIndex]);
            }

            return (null);
        }
    }

    /// <summary>
    /// The last completed rank, at the tracking index minus one, or null while the index is 0 or
    /// -1.
    /// </summary>
    public PromotionData CurentPromotionLevelData
    {
        get
        {
            if (m_currentTrackPromotionIndex > 0)
            {
                return m_promotions[m_currentTrackPromotionIndex-1];
            }
            return null;
        }
    }

    public PromotionData PreviousPromotionLevel
    {
        get
        {
            if (m_currentTrackPromotionIndex > 1)
            {
                return m_promotions[m_currentTrackPromotionIndex - 2];
            }
            return null;
        }
    }

    public int PrevPromotionLevelIndex
    {
        get
        {
            PromotionData prevLevel = CurentPromotionLevelData;
            if (prevLevel != null)
            {
                // Returns the same value as m_currentTrackPromotionIndex - 1 whenever that is at
                // least 0.
                return m_promotions.IndexOf(prevLevel);
            }
            return -1;
        }
    }

    public int TotalPromotionCount => m_promotions.Count;

    private bool m_initialized = false;

    public PromotionManager()
    {
        Initialize();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Clear();
    }

    private void Initialize()
    {
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;

        List<PromotionConfig> configs = SingletonScriptableObject<PromotionSystemConfiguration>.Instance.PromotionConfigs;
        AddPromotions(configs);
    }

    /// <summary>
    /// Ranks are indexed by list position. The first call marks rank 0 complete without rewards and
    /// activates rank 1, so the list needs at least two configs or m_promotions[0] may throw.
    /// </summary>
    public void AddPromotions(List<PromotionConfig> promotionConfigs)
    {
        for (int i = 0; i < promotionConfigs.Count; ++i)
        {
            PromotionData promotionData = new PromotionData(promotionConfigs[i], i);
            m_promotions.Add(promotionData);
        }

        // The track amount corollates to the level of promotions that are active.
        // In this implementation, we want the second promotion and all those
        // under it to be already completed.
        if (m_currentTrackPromotionIndex == -1)
        {
            // Set Active promotion to 1 only for the first time
            SetActivePromotion(1);

            // Set the first level amount (aka 1) to be completed.
            for (int i = 0; i < 1; ++i)
            {
                m_promotions[i].SetPromotionStatus(PromotionStatus.Completed, false);
            }
        }
    }

    public void ActivateNextPromotion()
    {
        SetActivePromotion(m_currentTrackPromotionIndex + 1);
    }

    private void SetActivePromotion(int promotionIndex)
    {
        // The modulus is Count + 1, so index Count is kept and means every rank is complete. With
        // 5 ranks, 5 stays 5 and nothing is activated, while 6 wraps to 0.
        m_currentTrackPromotionIndex = promotionIndex % (m_promotions.Count + 1); // +1 so we can easier signal that currentTrackingPromotionLevel is complete;

        // if for any chance the promotion track index is out of range, then it'll not activate the promotion.
        if (m_currentTrackPromotionIndex < 0 ||
            m_currentTrackPromotionIndex >= m_promotions.Count)
        {
            return;
        }

        m_promotions[m_currentTrackPromotionIndex].SetPromotionStatus(PromotionStatus.Active);
    }

    public void DebugCompleteActivePromotion()
    {
        if (m_currentTrackPromotionIndex < 0 ||
            m_currentTrackPromotionIndex >= m_promotions.Count)
        {
            return;
        }

        PromotionData activePromotion = m_promotions[m_currentTrackPromotionIndex];
        if (!activePromotion.IsCompleted)
        {
            activePromotion.SetPromotionStatus(PromotionStatus.Completed);
        }
    }

    #region Persistence

    public PromotionManagerSave SaveData()
    {
        // Preallocate List Size
        List<PromotionSave> promotions = new List<PromotionSave>(m_promotions.Count);
        foreach (PromotionData promotion in m_promotions)
        {
            promotions.Add(promotion.SaveData());
        }

        return new PromotionManagerSave
        {
            CurrentPromotionIndex = m_currentTrackPromotionIndex,
            Promotions = promotions,
        };
    }

    /// <summary>
    /// Ranks are rebuilt from the save order, not the configuration asset. The saved index is
    /// restored without activating anything, because each rank's status comes from its own save.
    /// </summary>
    public void LoadData(PromotionManagerSave save)
    {
        // This removes any existing promotions, if the save has promotions the AddPromotions below will re-add them
        Clear();

        var promos = save.Promotions;

        for (int i = 0; i < promos.Count; ++i)
        {
            // A config missing from the database gives a null rank config, and the PromotionData
            // constructor then throws.
            PromotionConfig promotionConfig = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<PromotionConfig>(promos[i].ConfigId);

            PromotionData promotionData = new PromotionData(promotionConfig, i);
            promotionData.LoadData(promos[i]);

            m_promotions.Add(promotionData);
        }

        m_currentTrackPromotionIndex = save.CurrentPromotionIndex;
    }

    public void Clear()
    {
        for (int count = m_promotions.Count, i = 0; i < count; ++i)
        {
            m_promotions[i].Dispose();
        }
        m_promotions.Clear();

        // -1 makes the next AddPromotions reseed rank 0 as completed and rank 1 as active.
        m_currentTrackPromotionIndex = -1;
    }

    #endregion // Persistence
}
