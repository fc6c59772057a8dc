/*
 * Zone component holding the zone's resource configuration.
 */
using Oblelin.Game.ResourceNodes;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Engine.ZoneManagement
{
    
    [Serializable]
    public class ResourceSpawnerComponent : IZoneComponent
    {
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old name MicroBiomes still load into this
        /// field.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("MicroBiomes")]
        private ZoneResourcesConfig m_zoneResources = null;

        public ZoneResourcesConfig ZoneResources => m_zoneResources;
    }
}
