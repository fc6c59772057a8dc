/*
 * Editor-created database asset for one continent, holding its localized name and description and
 * the zone configs it contains, which ContinentData reads to build per-zone runtime state.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using I2.Loc;
using UnityEngine;
using static I2.Loc.LocalizationManager;

namespace Oblelin.Game.WorldMap {
    [CreateAssetMenu(menuName = "Oblelin/World Map/Continent Config")]
    public class ContinentConfig : DatabaseObject {
        //=========================================
        // Inspector members

        [SerializeField] private LocalizedString m_name = default;
        [SerializeField] private LocalizedString m_description = default;

        [SerializeField] private ZoneConfig[] m_zones = null;

        //=========================================
        // Public members
        public string Name => m_name;
        /// <summary>
        /// Name and Description convert the LocalizedString to a string on each read.
        /// </summary>
        public string Description => m_description;

        /// <summary>
        /// Null if no zones were assigned in the inspector.
        /// </summary>
        public IReadOnlyList<ZoneConfig> Zones => m_zones;
    }
}
