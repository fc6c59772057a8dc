/*
 * Top-level world map asset listing the continents, an Addressables reference to the world map
 * scene and a base point of interest. It also defines PoIPoolConfig, the serialized description of
 * one pool of generated POIs. Each pool gives a count range, a POI type mask, a mission type mask,
 * a cooldown range and the candidate POI configs, and UpdateName writes a readable summary of
 * these into SysName.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Combat.Missions;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Oblelin.Game.WorldMap
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/World Map Config")]
    public class WorldMapConfig : DatabaseObject
    {
        [SerializeField] private ContinentConfig[] m_continents;
        [SerializeField] private AssetReference m_worldMapScene;
        [SerializeField] private PointOfInterestConfig m_basePoI;

        public IReadOnlyList<ContinentConfig> Continents => m_continents;
        public AssetReference WorldMapScene => m_worldMapScene;

        public PointOfInterestConfig BasePoI => m_basePoI;
    }

    [Serializable]
    public struct PoIPoolConfig
    {
        [SerializeField, Multiline] private string SysName;
        public Range Count;
        public PointOfInterestTypeMask POIType;
        public Game.Combat.Missions.MissionTypeMask MissionType;
        public Range Cooldown;
        public PointOfInterestConfig[] Pool;

        // Properties
        private bool m_showMissionTypes => POIType.Contains(PointOfInterestType.Mission);

        /// <summary>
        /// Example: Count 1–3, Cooldown 2–5 and four pool entries give Count:[1 - 3] Mask:
        /// (&lt;printed mask&gt;) cd:[2 - 5] PoolSize:4. The mission mask is added only when
        /// POIType contains Mission, and a null Pool counts as size 0.
        /// </summary>
        private void UpdateName()
        {
            var name = $"Count:[{Count.Min} - {Count.Max}] Mask: ({FlagEnumTraits.PrintMask(POIType)}) ";
            if (POIType.Contains(PointOfInterestType.Mission))
                name += $"({FlagEnumTraits.PrintMask(MissionType)}) ";
            name += $"cd:[{Cooldown.Min} - {Cooldown.Max}] PoolSize:{Pool?.Length ?? 0}";
            SysName = name;
        }
    }
}
