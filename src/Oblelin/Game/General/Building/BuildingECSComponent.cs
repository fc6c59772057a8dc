using Engine.GeneralECS;
using Unity.Entities;
using UnityEngine;
using Unity.Mathematics;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Destructibles;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// Footprint in tiles; int2.x and int2.y give the two grid dimensions.
    /// </summary>
    public struct WorldObjectSizeComponent : IComponentData
    {
        public int2 Value;
    }

    /// <summary>
    /// Entry tiles derived from the position and footprint; this must be recalculated whenever
    /// either changes.
    /// </summary>
    public struct CalculatedEntryTilesComponent : IComponentData
    {
        public RectInt Value;
    }


    /// <summary>
    /// ONLY used for OCCUPYING space (tells the building which spot they are occupying).
    /// for the FRONT end of walls! use <see cref="FrontHintComponent"/>
    /// for the BACK end of walls! use <see cref="BackHintComponent"/>
    /// </summary>
    public struct CalculatedOccupiedTilesComponent : IComponentData
    {
        /// <summary>
        /// Tile rectangle reserved by the building; other placement code reads it to detect
        /// overlaps.
        /// </summary>
        public RectInt Value;
    }

    /// <summary>
    /// Links a placement preview back to the building it previews, together with the tiles that
    /// preview would occupy.
    /// </summary>
    public struct BuildingPreviewComponent : IComponentData
    {
        public Entity OriginBuilding;

        public RectInt OccupiedTile;
    }

    public struct WallComponent : IConfigComponentData
    {
        public WallType WallType;
    }

    /// <summary>
    /// Normal is 0, so a zero-initialized WallComponent is a normal wall.
    /// </summary>
    public enum WallType
    {
        Normal,
        Barricade
    }
}
