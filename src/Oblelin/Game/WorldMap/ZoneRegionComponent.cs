/*
 * Serializable zone component that links a zone region to its ZoneConfig, which can be set in the
 * inspector or replaced at runtime through the ZoneConfig property.
 */
using System;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.WorldMap {
    [Serializable]
    public class ZoneRegionComponent : IZoneComponent {
        //=========================================
        // Inspector members

        [SerializeField]
        private ZoneConfig m_zoneConfig;

        //=========================================
        // Public members

        public ZoneConfig ZoneConfig { get => m_zoneConfig; set => m_zoneConfig = value; }
    }
}
