/*
 * Editor-configured fishing settings: a drone prefab, a weighted list for picking random fish
 * prefabs, and a table mapping fish type to prefab. The weight total and the type map are computed
 * on first use and then cached on the asset.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using Oblelin.Game.Fishing;
using UnityEngine;
using UE = UnityEngine;

[System.Serializable]
public struct FishPrefab
{
    [SerializeField] FishType m_fishType;
    [SerializeField] GameObject m_fishPrefab;

    public FishType GetFishType()
    {
        return m_fishType;
    }

    public GameObject GetFishPrefab()
    {
        return m_fishPrefab;
    }
}

[System.Serializable]
public struct FishChance
{
    [SerializeField] GameObject m_fishPrefab;
    [SerializeField] float m_weightedChance;

    public GameObject FishPrefab { get { return m_fishPrefab; } }
    public float WeightedChance { get { return m_weightedChance; } }
}

[CreateAssetMenu(menuName = "Oblelin/Config/Fishing/Fishing System Configuration")]
public class FishingSystemConfiguration : SingletonScriptableObject<FishingSystemConfiguration>
{
    [SerializeField] GameObject m_fishingDronePrefab;
    [SerializeField] List<FishChance> m_fishChance = new List<FishChance>();

    [SerializeField] List<FishPrefab> m_fishPrefabs = new List<FishPrefab>();

    Dictionary<FishType, GameObject> m_fishMap = new Dictionary<FishType, GameObject>();

    /// <summary>
    /// Zero doubles as "not yet summed". With an empty list or all-zero weights, the sum is
    /// therefore recomputed on every call.
    /// </summary>
    float m_totalWeight;

    public GameObject FishingDronePrefab => m_fishingDronePrefab;
    
    float GetTotalWeight()
    {
        if (m_totalWeight != 0)
        {
            return m_totalWeight;
        }

        foreach (FishChance fishChance in m_fishChance)
        {
            m_totalWeight += fishChance.WeightedChance;
        }

        return m_totalWeight;
    }

    public GameObject GetRandomFish()
    {
        float randomNum = UE.Random.Range(0f, GetTotalWeight());
        foreach (FishChance fishChance in m_fishChance)
        {
            // Walks the list, subtracting each weight until the remainder fits. For example, with
            // weights 2, 3 and 5 (total 10) and a roll of 4.5: 4.5 > 2 leaves 2.5, then 2.5 <= 3,
            // so the second prefab is returned.
            if (randomNum <= fishChance.WeightedChance)
            {
                return fishChance.FishPrefab;
            }

            randomNum -= fishChance.WeightedChance;
        }

        // An empty chance list reaches this line.
        return null;
    }

    void InitializeFishMap()
    {
        for (int i = 0; i < m_fishPrefabs.Count; i++)
        {
            // Duplicate fish types in m_fishPrefabs make Add throw ArgumentException.
            m_fishMap.Add(m_fishPrefabs[i].GetFishType(), m_fishPrefabs[i].GetFishPrefab());
        }
    }

    public GameObject GetFishPrefabByType(FishType fishType)
    {
        if (m_fishMap.Count == 0)
        {
            InitializeFishMap();
        }

        if (m_fishMap.ContainsKey(fishType))
        {
            return m_fishMap[fishType];
        }

        return null;
    }
}
