/*
 * Spawns secret sparkle points of interest through the PoISpawner base. Spawning only counts as
 * unlocked once the SecretSparkles game feature is unlocked, and the list of points is read from
 * the zone region's config each time it is requested.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using Game.Combat.Missions;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Missions.Spawn
{
    public class SparkleSpawner : PoISpawner
    {
        private PoIListConfig m_poiListConfig;
        protected override bool IsUnlocked => Singleton<GameData>.Instance.IsFeatureUnlocked(GameFeature.SecretSparkles);

        protected override PoIListConfig GetPoIListConfig(ZoneRegionComponent zoneRegionComponent)
        {
            // Each request overwrites the cached field with the current region's sparkle list
            // before returning it.
            m_poiListConfig = zoneRegionComponent.ZoneConfig.SparklesListConfig;
            return m_poiListConfig;
        }
    }
}
