/*
 * Database asset for one zone of a continent. It holds the zone's texts and biome, the static
 * points of interest shown once unlocked, and the positions and PoIPoolConfig pools used to place
 * temporary POIs. It also holds spawn data: creatures, a player level range, gear score, loot
 * tables and chest and sparkle lists. Both lock masks start from FullMask, so a new zone marks
 * every POI and mission type locked. OnValidate checks the pools in the editor and logs an error
 * for each null or static POI it finds.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using I2.Loc;
using UnityEngine;
using Game.Combat.Missions;
using Oblelin.Game.AI;

namespace Oblelin.Game.WorldMap
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/Zone Config")]
    public class ZoneConfig : DatabaseObject

    {
        //=========================================
        // Inspector members

        [SerializeField]
        private LocalizedString m_name;
        [SerializeField]
        private LocalizedString m_description = default;
        [SerializeField]
        private BiomeType m_biomeType = default;
        [SerializeField]
        [Tooltip("Static POIs that are visible to player once the zone is unlocked")]
        private List<PointOfInterestConfig> m_pointsOfInterest;
        /// <summary>
        /// Back-reference to the owning continent, set separately from ContinentConfig's zone list.
        /// </summary>
        [SerializeField]
        private ContinentConfig m_continentConfig = default;

        [SerializeField, Tooltip("Positions where temporary POIs could be placed in accordance with the mask")]
        [Oblelin.Engine.Tooling.ReflectionHandle("GenerationPoints")]
        private List<AvailablePoIPosition> m_availablePositions;

        [SerializeField]
        private PoIPoolConfig[] m_poiPoolConfigs;

        //=========================================
        // Spawn Data
        [SerializeField]
        private AICharacterEntityConfig[] m_availableCreatures;
        /// <summary>
        /// Both levels are limited to 1–100 by the inspector slider only.
        /// </summary>
        [SerializeField, Range(1, 100)]
        private int m_minPlayerLevel;
        [SerializeField, Range(1,100)]
        private int m_maxPlayerLevel;
        [SerializeField]
        public int m_gearScore;

        [SerializeField]
        private LootTableConfig m_creaturesLootTable;

        /// <summary>
        /// global:: is needed because, inside Oblelin.Game.WorldMap, a bare Game resolves to
        /// Oblelin.Game, while this type lives in the top-level Game namespace.
        /// </summary>
        [SerializeField]
        private global::Game.Combat.Missions.PoIListConfig m_chestsListConfig;
        [SerializeField]
        private LootTableConfig m_chestsLootTable;
        [SerializeField]
        private global::Game.Combat.Missions.PoIListConfig m_sparklesListConfig;
        [SerializeField]
        private LootTableConfig m_sparklesLootTable;

        [SerializeField]
        private AICharacterClass m_creaturesClass;
        [SerializeField]
        private PointOfInterestTypeMask m_lockedTypes = FlagEnumTraits<PointOfInterestTypeMask>.FullMask;

        /// <summary>
        /// Fully qualified to pick the Oblelin mission mask, since both
        /// Oblelin.Game.Combat.Missions and Game.Combat.Missions are imported.
        /// </summary>
        [SerializeField]
        private Oblelin.Game.Combat.Missions.MissionTypeMask m_lockedMissionTypes = FlagEnumTraits<Oblelin.Game.Combat.Missions.MissionTypeMask>.FullMask;

        public LocalizedString Name => m_name;
        public LocalizedString Description => m_description;
        public BiomeType Biome => m_biomeType;
        public IReadOnlyList<PointOfInterestConfig> PointsOfInterest => m_pointsOfInterest;
        public ContinentConfig Continent => m_continentConfig;
        public IReadOnlyList<AvailablePoIPosition> AvailablePositions => m_availablePositions;
        public PoIPoolConfig[] PoIPoolConfigs => m_poiPoolConfigs;
        public AICharacterEntityConfig[] AvailableCreatures => m_availableCreatures;
        public int MinPlayerLevel => m_minPlayerLevel;
        public int MaxPlayerLevel => m_maxPlayerLevel;
        public int GearScore => m_gearScore;
        public LootTableConfig CreaturesLootTable => m_creaturesLootTable;
        public global::Game.Combat.Missions.PoIListConfig ChestsListConfig => m_chestsListConfig;
        public LootTableConfig ChestsLootTable => m_chestsLootTable;
        public global::Game.Combat.Missions.PoIListConfig SparklesListConfig => m_sparklesListConfig;
        public LootTableConfig SparklesLootTable => m_sparklesLootTable;
        public AICharacterClass CreaturesClass => m_creaturesClass;
        public PointOfInterestTypeMask LockedTypes => m_lockedTypes;
        public Oblelin.Game.Combat.Missions.MissionTypeMask LockedMissionTypes => m_lockedMissionTypes;

        /// <summary>
        /// Unity calls OnValidate when the asset changes in the editor; problems are logged, not
        /// thrown, so the asset can still be saved.
        /// </summary>
        private void OnValidate()
        {
            if (m_poiPoolConfigs == null) return;

            foreach (PoIPoolConfig config in m_poiPoolConfigs)
            {
                foreach (var poi in config.Pool)
                {
                    if (poi == null)
                    {
                        Debug.LogError("null POI in pool. Remove it");
                        continue;
                    }
                    // Static POIs belong in m_pointsOfInterest, not in generation pools.
                    if (poi.IsStatic == true)
                        Debug.LogError($"Invalid POI in pool. " +
                            $"Remove '{poi.name}'");
                }
            }
        }
    }
}
