/*
 * Spawns point-of-interest prefabs for the current zone. Activate needs a current zone with a
 * ZoneRegionComponent and skips locked spawners unless told to ignore unlock rules. It then asks
 * the subclass for the weighted list and instantiates GetSpawnCount prefabs at successive random
 * spawn points.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.WorldMap;
using Game.Missions;
using Oblelin.DungeonGenerator;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Missions
{
    public abstract class PoISpawner : BaseSpawner<POISpawnPointsContainer>
    {
        [SerializeField] private bool m_ignoreUnlockRequirements = false;

        protected abstract PoIListConfig GetPoIListConfig(ZoneRegionComponent zoneRegionComponent);

        /// <summary>
        /// Derived spawners can gate spawning by overriding this; the default is always unlocked.
        /// </summary>
        protected virtual bool IsUnlocked => true;
        
        public override void Activate()
        {
            Zone zone = ZoneManager.Instance.CurrentZone;
            if (zone == null)
            {
                Debug.LogError("No CurrentZone!");
                return;
            }

            PoIListConfig listConfig;
            if (zone.TryGetComponent<ZoneRegionComponent>(out var zoneRegionComponent))
            {
                // Checked before the list is fetched, so a locked spawner returns quietly without
                // logging anything.
                if (!m_ignoreUnlockRequirements && !IsUnlocked)
                    return;

                listConfig = GetPoIListConfig(zoneRegionComponent);
            }
            else
            {
                Debug.LogError("No ZoneRegionComponent in the Zone " + zone.name + "!");
                return;
            }


            if (listConfig == null)
            {
                Debug.LogError("No PoIListConfig specified in MissionConfig");
                return;
            }

            var spawns = listConfig.GetList(GetSpawnCount());
            var spawnPoints = CollectSpawnPoints();

            foreach (var spawn in spawns)
            {
                // Each prefab is parented to the spawner, then moved to the next spawn point in
                // world space.
                var instance = Instantiate(spawn, transform, false);
                instance.transform.position = spawnPoints.GetNext();
            }
        }
    }
}
