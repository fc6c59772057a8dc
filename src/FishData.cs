using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game;
using Oblelin.Game.Fishing;
using Oblelin.Game.General;
using Oblelin.Game.SaveLoad;

/** This singleton is marked as a SingletonHasGameData meaning it must have a default constructor,
 *  be postfixed with "Data" and have its type derived from Singleton.
 */
[SingletonHasGameData]
public class FishData : Singleton<FishData>
{
    /// <summary>
    /// Persistent fish data is saved and loaded through this wrapper and cleared on destroy.
    /// </summary>
    PersistentData<PersistentFishData> m_persistentData = new PersistentData<PersistentFishData>();

    public PersistentFishData PersistentData
    {
        get { return m_persistentData.Data; }
        set { m_persistentData.Data = value; }
    }

    Dictionary<UniqueId, FishingInteractionExecutor> m_fishInteractionPoints = new Dictionary<UniqueId, FishingInteractionExecutor>();

    public FishData()
    {
        m_persistentData.Setup(true);
        m_persistentData.SetAfterLoadHandler(OnLoad);
    }
    

    void OnLoad(PersistentFishData data)
    {
        //Add any file post load actions here.
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_persistentData.Clear();
    }
    /// <summary>
    /// Points are keyed by unique id, so registering the same id again replaces the earlier
    /// executor.
    /// </summary>
    public void RegisterFishingInteractionPoint(FishingInteractionExecutor fishingInteractionExecutor)
    {
        UniqueId fishingId = fishingInteractionExecutor.GetUniqueID();
        m_fishInteractionPoints[fishingId] = fishingInteractionExecutor;
    }

    public IEnumerable<FishingInteractionExecutor> GetFishingInteractionPoints()
    {
        return m_fishInteractionPoints.Values;
    }
}
