/*
 * Zone component holding map, grid and terrain settings that are filled in through serialization.
 * The field: SerializeField attribute serializes the backing fields, and most setters are private.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using System;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    [Serializable]
    public class ZoneGridComponent : IZoneComponent
    {
        [field: SerializeField]
        public Vector2Int MapSize { get; private set; }
        [field: SerializeField]
        public Vector2Int GridSize { get; private set; }
        [field: SerializeField]
        public float FoundationHeight { get; private set; }
        [field: SerializeField]
        public LayerMask TerranLayerMask { get; private set; }
        [field: SerializeField]
        public Vector3 TerranOffset { get; private set; }
        [field: SerializeField]
        public global::Engine.ZoneManagement.TerrainDataConfig TerrainDataConfig { get; set; }

        /// <summary>
        /// Returns the config's own array, so TerrainDataConfig must be assigned and changes to the
        /// array affect the config.
        /// </summary>
        public MapTerrainData[] GetTerrainData()
        {
            return TerrainDataConfig.Data;
        }
    }
}
