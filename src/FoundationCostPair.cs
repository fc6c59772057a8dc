/*
 * Builds two lookup tables once, when the singleton is constructed, from every cached
 * FoundationConfig. Both are keyed by GridUtils.GetFoundationKey of foundation and terrain type:
 * one holds required item quantities per item ID, the other the resource return rate. The getters
 * answer per foundation/terrain pair and fall back to 0 or a shared empty dictionary when no
 * config matches.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.Item;
using System.Collections.Generic;

public class FoundationCostPair : Singleton<FoundationCostPair>
{
    private static readonly IReadOnlyDictionary<ConfigId, int> EMPTY_DICTIONARY = new Dictionary<ConfigId, int>();
    private Dictionary<int, Dictionary<ConfigId, int>> m_foundationCostDict = new Dictionary<int, Dictionary<ConfigId, int>>();
    private Dictionary<int, float> m_foundationReturnRateDict = new Dictionary<int, float>();
    public FoundationCostPair()
    {
        var configs = ObjectDatabase.Instance.GetObjectsCached<FoundationConfig>();
        foreach (var config in configs)
        {
            var key = GridUtils.GetFoundationKey(config.FoundationType, config.TerrainType);
            var value = new Dictionary<ConfigId, int>();
            foreach (var item in config.BuildableObjectInfo.RequiredItems)
            {
                // Dictionary.Add throws if a config lists the same item ID twice. The Add calls
                // below throw if two configs produce the same key.
                value.Add(item.ItemID, item.Quantity);
            }
            m_foundationCostDict.Add(GridUtils.GetFoundationKey(config.FoundationType, config.TerrainType), value);
            m_foundationReturnRateDict.Add(key, config.ResourceReturnRate);
        }
    }

    public float GetResourceReturnRateByType(FoundationType foundationType, TerrainType terrainType)
    {
        var key = GridUtils.GetFoundationKey(foundationType, terrainType);

        if (m_foundationReturnRateDict.ContainsKey(key))
        {
            return m_foundationReturnRateDict[key];
        }
        return 0;
    }

    public IReadOnlyDictionary<ConfigId, int> GetRequiredItemsByType(FoundationType foundationType, TerrainType terrainType)
    {
        var key = GridUtils.GetFoundationKey(foundationType, terrainType);

        if (m_foundationCostDict.ContainsKey(key))
        {
            return m_foundationCostDict[key];
        }
        return EMPTY_DICTIONARY;
    }
}
