/*
 * Singleton that keeps one ZoneData per zone ConfigId inside PersistentData. GetZoneData returns
 * the entry for the current zone and creates it the first time that zone is asked for. It throws
 * when no zone is loaded. The constructor sets up the persistent store and OnDestroy clears it.
 */
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.SaveLoad;
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Unity.Properties;

namespace Oblelin.Game.ZoneManagement
{
    [SingletonHasGameData]
    public class ZoneDataManager : Singleton<ZoneDataManager>
    {
        [GeneratePropertyBag]
        internal class Data
        {
            public Dictionary<ConfigId, ZoneData> ZoneDatas = new();
        }
        
        /// <summary>
        /// Reads through m_persistentData each time, so it always reflects whatever Data the
        /// persistent store currently holds.
        /// </summary>
        private Dictionary<ConfigId, ZoneData> ZoneDatas => m_persistentData.Data.ZoneDatas;

        private PersistentData<Data> m_persistentData = new();

        public ZoneDataManager()
        {
            m_persistentData.Setup(true);
        }
        
        protected override void OnDestroy()
        {
            m_persistentData.Clear();
        }

        public ZoneData GetZoneData()
        {
            var zone = ZoneManager.Instance.CurrentZone;

            // Callers must only ask for zone data while a zone is loaded.
            if (zone == null)
            {
                throw new InvalidOperationException("Zone is not loaded");
            }

            // Try getting data from dictionary
            if (ZoneDatas.TryGetValue(zone.Id, out var data))
            {
                return data;
            }
            
            // Initialize zone data if it's not exist
            data = new ZoneData();
            // Stored before it is returned, so the same instance comes back on every later call
            // for this zone.
            ZoneDatas.Add(zone.Id, data);
            return data;
        }

     
    }
}
