/*
 * Draws building footprints onto the minimap as a single UI mesh. Building construction and
 * removal events, and shape providers being enabled or disabled, only mark the vertices dirty. The
 * rebuild in OnPopulateMesh reads ECS buildings in the zone that was current at enable time, plus
 * every enabled MinimapBuildingShapeProvider. Each footprint is mapped through
 * MinimapUI.WorldToMinimap into local coordinates and emitted either as a flat quad or as a
 * nine-sliced sprite.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MinimapBuildingUI : MaskableGraphic, IMarkerProviderListener<MinimapBuildingShapeProvider>
    {
        [SerializeField] private MinimapUI m_minimapUI;
        [SerializeField] private Sprite m_sprite;
        /// <summary>
        /// Used only in the sprite path, where it grows every side of a rect; for example, 2 turns
        /// a 10x10 rect into 14x14, starting 2 units further down and left.
        /// </summary>
        [SerializeField] private float m_borderOffset;

        /// <summary>
        /// Built in OnEnable during play mode only; its zone filter is fixed when the component is
        /// enabled.
        /// </summary>
        private EntityQuery m_buildingsQuery;

        /// <summary>
        /// Falls back to the white texture, so plain quads show just the graphic's color.
        /// </summary>
        public override Texture mainTexture => m_sprite == null ? s_WhiteTexture : m_sprite.texture;

        protected override void OnEnable()
        {
            base.OnEnable();

            // In edit mode no query, listeners or registration are set up; OnPopulateMesh also
            // checks isPlaying, so it never touches the uncreated query.
            if (!Application.isPlaying)
                return;

            m_buildingsQuery = ECS.EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<BuildingComponent>(),
                ComponentType.ReadOnly<OccupiedTilesComponent>(),
                ComponentType.ReadOnly<ZoneComponent>());

            // The shared-component filter keeps only entities whose ZoneComponent matches the
            // current zone's id.
            m_buildingsQuery.AddSharedComponentFilter(new ZoneComponent { Zone = ZoneManager.Instance.CurrentZone.Id });

            EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);

            // Registering replays the providers that are already enabled; each resulting Add just
            // marks the mesh dirty.
            MarkerProvider<MinimapBuildingShapeProvider>.Register(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);

            MarkerProvider<MinimapBuildingShapeProvider>.Release(this);
        }

        private void OnBuildingRemoved(EntityConfig entity)
        {
            // The payload is ignored: any change rebuilds the whole mesh from the query and the
            // providers.
            SetVerticesDirty();
        }

        private void OnBuildingConstructed(BuildingConstructData constructData)
        {
            SetVerticesDirty();
        }

        /// <summary>
        /// The mesh is cleared first, so if the world is gone or the graphic is inactive, the
        /// minimap shows no buildings rather than stale ones.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            if (Application.isPlaying && ECS.WorldExists && isActiveAndEnabled)
            {
                // The WorldToMinimap result is scaled by the rect size, so it is treated as a
                // fraction of the graphic. Subtracting pivotOffset then moves it into
                // pivot-relative local space. For example, with a 200x100 rect and pivot (0.5,0.5)
                // the offset is (100,50), so the point (0.25,0.5) becomes (50,50) and then
                // (-50,0).
                var pivotOffset = rectTransform.rect.size * rectTransform.pivot;

                // The TempJob copy of the components is disposed when the using block ends.
                using (NativeArray<OccupiedTilesComponent> components = m_buildingsQuery.ToComponentDataArray<OccupiedTilesComponent>(Allocator.TempJob))
                {
                    for (int i = 0, n = components.Length; i < n; i++)
                    {
                        RectInt tiles = components[i].OccupiedTiles;
                        // The integer tile rectangle is widened to a float Rect before it is
                        // mapped.
                        Rect rect = m_minimapUI.WorldToMinimap(new Rect(tiles.position, tiles.size));

                        rect.position = rect.position * rectTransform.rect.size;
                        rect.size = rect.size * rectTransform.rect.size;
                        rect.position -= pivotOffset;

                        AddBuilding(vh, rect);
                    }
                }

                // Provider shapes are centred on the transform's ToVector2XZ position. For
                // example, position (10,4) with size (2,6) gives a rect starting at (9,1) with
                // size (2,6).
                foreach (var customBuilding in MarkerProvider<MinimapBuildingShapeProvider>.Instances)
                {
                    var tiles = customBuilding.Size;
                    var position = customBuilding.transform.position.ToVector2XZ();
                    var rect = m_minimapUI.WorldToMinimap(new Rect(position - tiles / 2f, tiles));

                    rect.position = rect.position * rectTransform.rect.size;
                    rect.size = rect.size * rectTransform.rect.size;
                    rect.position -= pivotOffset;

                    AddBuilding(vh, rect);
                }
            }
        }

        /// <summary>
        /// Appends one building after the vertices already in vh, so every index is offset by
        /// currentVertCount. A plain quad uses 4 vertices and 2 triangles; a sprite uses 16
        /// vertices and 18 triangles.
        /// </summary>
        private void AddBuilding(VertexHelper vh, Rect rect)
        {
            int index = vh.currentVertCount;

            if (m_sprite == null)
            {
                vh.AddVert(new Vector3(rect.xMin, rect.yMin), color, new Vector2(0f, 0f));
                vh.AddVert(new Vector3(rect.xMin, rect.yMax), color, new Vector2(0f, 1f));
                vh.AddVert(new Vector3(rect.xMax, rect.yMax), color, new Vector2(1f, 1f));
                vh.AddVert(new Vector3(rect.xMax, rect.yMin), color, new Vector2(1f, 0f));

                vh.AddTriangle(index, index + 1, index + 2);
                vh.AddTriangle(index + 2, index + 3, index);
            }
            else
            {
                // Expands the rect by m_borderOffset on every side before slicing.
                rect = new Rect(rect.x - m_borderOffset, rect.y - m_borderOffset, rect.width + (m_borderOffset * 2), rect.height + (m_borderOffset * 2));
                var outer = DataUtility.GetOuterUV(m_sprite);
                var inner = DataUtility.GetInnerUV(m_sprite);
                var padding = DataUtility.GetPadding(m_sprite);
                var border = m_sprite.border;

                // Each sprite border is capped at half the rect size so that opposite slices
                // cannot cross. For example, a rect 10 wide with a left border of 8 gets a border
                // of 5.
                float handledBorderX = rect.width / 2;
                float handledBorderY = rect.height / 2;

                border.x = Mathf.Min(handledBorderX, border.x);
                border.y = Mathf.Min(handledBorderY, border.y);
                border.z = Mathf.Min(handledBorderX, border.z);
                border.w = Mathf.Min(handledBorderY, border.w);

                // Vertices form a 4x4 grid, row by row from yMin upward; the outer UVs sit on the
                // edges and the inner UVs on the slice lines.
                vh.AddVert(new Vector2(rect.xMin, rect.yMin), color, new Vector2(outer.x, outer.y));
                vh.AddVert(new Vector2(rect.xMin + border.x, rect.yMin), color, new Vector2(inner.x, outer.y));
                vh.AddVert(new Vector2(rect.xMax - border.z, rect.yMin), color, new Vector2(inner.z, outer.y));
                vh.AddVert(new Vector2(rect.xMax, rect.yMin), color, new Vector2(outer.z, outer.y));

                vh.AddVert(new Vector2(rect.xMin, rect.yMin + border.y), color, new Vector2(outer.x, inner.y));
                vh.AddVert(new Vector2(rect.xMin + border.x, rect.yMin + border.y), color, new Vector2(inner.x, inner.y));
                vh.AddVert(new Vector2(rect.xMax - border.z, rect.yMin + border.y), color, new Vector2(inner.z, inner.y));
                vh.AddVert(new Vector2(rect.xMax, rect.yMin + border.y), color, new Vector2(outer.z, inner.y));

                vh.AddVert(new Vector2(rect.xMin, rect.yMax - border.w), color, new Vector2(outer.x, inner.w));
                vh.AddVert(new Vector2(rect.xMin + border.x, rect.yMax - border.w), color, new Vector2(inner.x, inner.w));
                vh.AddVert(new Vector2(rect.xMax - border.z, rect.yMax - border.w), color, new Vector2(inner.z, inner.w));
                vh.AddVert(new Vector2(rect.xMax, rect.yMax - border.w), color, new Vector2(outer.z, inner.w));

                vh.AddVert(new Vector2(rect.xMin, rect.yMax), color, new Vector2(outer.x, outer.w));
                vh.AddVert(new Vector2(rect.xMin + border.x, rect.yMax), color, new Vector2(inner.x, outer.w));
                vh.AddVert(new Vector2(rect.xMax - border.z, rect.yMax), color, new Vector2(inner.z, outer.w));
                vh.AddVert(new Vector2(rect.xMax, rect.yMax), color, new Vector2(outer.z, outer.w));

                (int, int, int, int)[] indices = {
                    (0, 1, 5, 4),
                    (1, 2, 6, 5),
                    (2, 3, 7, 6),

                    (4, 5, 9, 8),
                    (5, 6, 10, 9),
                    (6, 7, 11, 10),

                    (8, 9, 13, 12),
                    (9, 10, 14, 13),
                    (10, 11, 15, 14),
                };

                // Each tuple lists a grid cell's corners in order around the cell, and the cell is
                // split into the triangles a-b-c and c-d-a.
                foreach (var (a, b, c, d) in indices)
                {
                    vh.AddTriangle(index + a, index + b, index + c);
                    vh.AddTriangle(index + c, index + d, index + a);
                }
            }
        }

        /// <summary>
        /// The instance is not needed here, because the rebuild reads MarkerProvider Instances
        /// directly.
        /// </summary>
        public void Add(MinimapBuildingShapeProvider instance)
        {
            SetVerticesDirty();
        }

        public void Remove(MinimapBuildingShapeProvider instance)
        {
            SetVerticesDirty();
        }
    }
}
