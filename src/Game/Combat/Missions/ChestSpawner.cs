/*
 * Spawns chest prefabs by handing PoISpawner the zone's ChestsListConfig, which it then draws from
 * and places; the chosen list is also cached in m_poiListConfig.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.WorldMap;
using Oblelin.DungeonGenerator;
using UnityEngine;

namespace Game.Combat.Missions
{
    public class ChestSpawner : PoISpawner
    {
        private PoIListConfig m_poiListConfig;
        
        protected override PoIListConfig GetPoIListConfig(ZoneRegionComponent zoneRegionComponent)
        {
            m_poiListConfig = zoneRegionComponent.ZoneConfig.ChestsListConfig;
            return m_poiListConfig;
        }
    }
}
