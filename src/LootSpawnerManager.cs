/*
 * Singleton that keeps one LootSpawnerData per spawner unique id inside persistent game data, so
 * opened counts survive when a spawner is destroyed and created again.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game;
using Oblelin.Game.SaveLoad;
using Unity.Properties;

[SingletonHasGameData]
public class LootSpawnerManager : Singleton<LootSpawnerManager>
{
    [GeneratePropertyBag]
    internal class Data
    {
        public Dictionary<UniqueId, LootSpawnerData> LootSpawners = new Dictionary<UniqueId, LootSpawnerData>();
    }
    
    private Dictionary<UniqueId, LootSpawnerData> LootSpawners => m_persistentData.Data.LootSpawners;
    
    private PersistentData<Data> m_persistentData = new();
    
    public LootSpawnerManager()
    {
        m_persistentData.Setup(true);
    }

    /// <summary>
    /// Returns the existing record for the id, or creates one configured from this spawner.
    /// Spawners sharing an id share one record, and the settings of later ones are ignored.
    /// </summary>
    public LootSpawnerData Add(LootSpawnerLogic lootSpawnerLogic)
    {
        if (!LootSpawners.TryGetValue(lootSpawnerLogic.GetUniqueId(), out LootSpawnerData data))
        {
            data = new LootSpawnerData();
            data.Setup(lootSpawnerLogic);
            LootSpawners.Add(lootSpawnerLogic.GetUniqueId(), data);
        }

        return data;
    }
    
    protected override void OnDestroy()
    {
        // Clears the stored records when the singleton is destroyed.
        m_persistentData.Clear();
    }
}
