/*
 * Resource-collection point of interest that carries a loot table config, exposed read-only as
 * LootConfig.
 */
using Oblelin.Game.WorldMap;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/Resource Collect Mission POI")]
    public class ResourceCollectPOIConfig : PointOfInterestConfig
    {
        [SerializeField]
        private LootTableConfig m_lootConfig;

        public LootTableConfig LootConfig => m_lootConfig;
    }
}
