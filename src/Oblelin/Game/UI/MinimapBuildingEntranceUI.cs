/*
 * Draws a door sprite on the minimap at each building entrance, as one quad per entrance in a
 * single mesh. OnEnable builds the sprite's corner UV table and a query for buildings in the
 * current zone, and subscribes to construct and remove events. Those events, and providers being
 * added or removed, only mark the vertices dirty, so the mesh is rebuilt later in OnPopulateMesh.
 * That rebuild walks the ECS buildings and then every MinimapBuildingShapeProvider that asks for
 * an entrance, and sends each one to AddEntrance. AddEntrance turns the entrance's direction, size
 * and offset into a world rect, maps it onto the minimap and emits the quad with matching UVs.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Engine.ZoneManagement;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using float2 = Unity.Mathematics.float2;

namespace Oblelin.Game.UI
{
    public class MinimapBuildingEntranceUI : MaskableGraphic, IMarkerProviderListener<MinimapBuildingShapeProvider>
    {
        [SerializeField] private MinimapUI m_minimapUI = null;
        [SerializeField] private Sprite m_sprite = null;
        /// <summary>
        /// Multiplied by the door's scaled height to move the door inward from the building edge;
        /// with a height of 1 and the default 6, the shift is 6 world units.
        /// </summary>
        [SerializeField] private float m_centerOffset = 6f;

        /// <summary>
        /// Corner UVs in the order top-right, bottom-right, bottom-left, top-left. The table is
        /// static, so every instance reads whatever ExtractSpriteUV last wrote into it.
        /// </summary>
        private static readonly float2[] uvs = new [] {
            new float2(1, 1),
            new float2(1, 0),
            new float2(0, 0),
            new float2(0, 1),
        };
        
        private EntityQuery m_buildingsQuery;
        private const float DOOR_THICKNESS = 1.5f;
        
        public override Texture mainTexture => m_sprite != null ? m_sprite.texture : s_WhiteTexture;

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // The query and subscriptions exist only in play mode, which matches the play-mode
            // check at the top of OnPopulateMesh.
            if (Application.isPlaying)
            {
                ExtractSpriteUV();
                
                m_buildingsQuery = ECS.EntityManager.CreateEntityQuery(
                    ComponentType.ReadOnly<BuildingComponent>(), 
                    ComponentType.ReadOnly<OccupiedTilesComponent>(), 
                    ComponentType.ReadOnly<ZoneComponent>(),
                    ComponentType.ReadOnly<BuildingEntranceComponent>(),
                    ComponentType.ReadOnly<Rotation>());
                
                // The zone filter is fixed to the zone that is current when the component is
                // enabled.
                m_buildingsQuery.AddSharedComponentFilter(new ZoneComponent {Zone = ZoneManager.Instance.CurrentZone.Id});

                EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);

                MarkerProvider<MinimapBuildingShapeProvider>.Register(this);
            }
        }

        private void ExtractSpriteUV()
        {
            // Sorts the sprite's first four vertices into corners by sign. A vertex with x >= 0
            // and y > 0 gives 0 (top-right), x >= 0 and y <= 0 gives 1, x < 0 and y <= 0 gives 2,
            // and x < 0 and y > 0 gives 3. The == and > comparisons bind tighter than ^.
            for (int i = 0; i < 4; i++)
            {
                var vertexUV = m_sprite.vertices[i];
                int uvCoord = vertexUV.x < 0 ? 2 : 0;
                uvCoord += uvCoord == 0 ^ vertexUV.y > 0 ? 1 : 0;
                uvs[uvCoord] = m_sprite.uv[i];
            }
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
            SetVerticesDirty();
        }

        private void OnBuildingConstructed(BuildingConstructData constructData)
        {
            SetVerticesDirty();
        }

        private static Direction RotateDirection(Direction direction, Quaternion rotation)
        {
            // The sum is at least 360, so it stays positive and % yields 0..3. Each quarter turn
            // of yaw moves the direction one enum step: for enum value 1 and a yaw of 90, 450/90 =
            // 5 and (1+5)%4 = 2. A yaw of 359.9 rounds to 8, which is the same as no turn.
            float baseRot = rotation.eulerAngles.y + 360.0f;
            return (Direction)(((int)direction + Mathf.RoundToInt(baseRot / 90f)) % 4);
        }
        
        private static float2 RotateUV(Direction direction, int index)
        {
            // Shifts the corner back by the direction's step count, and +4 keeps the index
            // non-negative. For example, direction 1 with index 0 reads uvs[3], which turns the
            // sprite a quarter turn for each step.
            return uvs[(index - (int)direction + 4) % 4];
        }
        
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Clear vferices... and perform checks
            vh.Clear();
            // The mesh is cleared first, so an early return leaves nothing drawn.
            if (!Application.isPlaying || !ECS.WorldExists)
                return;
            
            if(!m_buildingsQuery.IsCreated)
            {
                Assert.IsNotNull(m_buildingsQuery,
                    $"m_buildingsQuery is null for {m_minimapUI.isActiveAndEnabled}|{m_sprite.name}|{name}!");
            }
            
            var buildings = m_buildingsQuery.ToEntityArray(Allocator.Temp);

            Vector2 size = rectTransform.rect.size;
            // Subtracting this offset later makes positions relative to the pivot. With a 200x200
            // rect and a pivot of (0.5, 0.5), the offset is (100, 100), so a normalized 0.5 lands
            // at 0.
            Vector2 rectOffset = size * rectTransform.pivot;

            for (int i = 0, length = buildings.Length; i < length; i++)
            {
                var rect = ECS.Get<OccupiedTilesComponent>(buildings[i]).OccupiedTiles;
                var buildingRotation = ECS.Get<Rotation>(buildings[i]);
                var entranceComponent = ECS.Get<BuildingEntranceComponent>(buildings[i]);
                AddEntrance(vh, entranceComponent.Direction, entranceComponent.Size, entranceComponent.Offset, buildingRotation.Value, new Rect(rect.position, rect.size), rectOffset);
            }
            
            foreach (var provider in MarkerProvider<MinimapBuildingShapeProvider>.Instances)
            {
                if (provider.AddEntrance)
                {
                    Quaternion rotation = provider.transform.rotation;
                    Vector2 rectSize = provider.Size;
                    // The provider's footprint is centred on its transform, projected onto XZ.
                    Rect occupiedRect = new Rect(provider.transform.position.ToVector2XZ() - rectSize / 2, rectSize);
                    AddEntrance(vh, provider.EntranceDirection, provider.EntranceSize, provider.EntranceOffset, rotation, occupiedRect, rectOffset);
                }
            }
        }

        private void AddEntrance(VertexHelper vh, Direction direction, float baseSize, float offset, Quaternion rotation, Rect occupiedRect, Vector2 rectOffset)
        {
            Direction rotatedDirection = RotateDirection(direction, rotation);
            
            // Keeps the sprite's aspect ratio: a 32x16 sprite with a baseSize of 2 gives a scale
            // of (2, 1).
            Vector2 scale = new Vector2(baseSize, (float) m_sprite.rect.height / m_sprite.rect.width * baseSize);
            
            float rotatedCenterOffset = scale.y * m_centerOffset;
            
            Rect doorWorldRect;
            // Bottom and Top doors run along the x edge, and Left and the default case swap the
            // width and height. Bottom and Left measure the offset from the min corner and shift
            // inward by adding. Top and the default measure it from the max corner and shift
            // inward by subtracting.
            switch (rotatedDirection)
            {
                case Direction.Bottom:
                    doorWorldRect = new Rect(occupiedRect.xMin + offset - scale.x / 2, occupiedRect.yMin - scale.y / 2 + rotatedCenterOffset, baseSize, scale.y);
                    break;
                case Direction.Left:
                    doorWorldRect = new Rect(occupiedRect.xMin - scale.y / 2 + rotatedCenterOffset, occupiedRect.yMin + offset - scale.x / 2, scale.y, scale.x);
                    break;
                case Direction.Top:
                    doorWorldRect = new Rect(occupiedRect.xMax - offset - scale.x / 2, occupiedRect.yMax - scale.y / 2 - rotatedCenterOffset, scale.x, scale.y);
                    break;
                default:
                    doorWorldRect = new Rect(occupiedRect.xMax - scale.y / 2 - rotatedCenterOffset, occupiedRect.yMax - offset - scale.x / 2, scale.y, scale.x);
                    break;
            }
            
            // The minimap rect is then scaled by this widget's size, so it is treated as a
            // fraction of the widget, and moved to be relative to the pivot.
            Rect doorUIRect = m_minimapUI.WorldToMinimap(doorWorldRect);
            doorUIRect.position = doorUIRect.position * rectTransform.rect.size;
            doorUIRect.position -= rectOffset;
            doorUIRect.size = doorUIRect.size * rectTransform.rect.size;
            // The four vertices go bottom-left, top-left, top-right, bottom-right, and the two
            // triangles 0-1-2 and 2-3-0 make the quad, offset from the vertices already in the
            // mesh.
            int vertexStartIndex = vh.currentVertCount;
            vh.AddVert(new Vector3(doorUIRect.xMin, doorUIRect.yMin), color, (Vector2)RotateUV(rotatedDirection, 0));
            vh.AddVert(new Vector3(doorUIRect.xMin, doorUIRect.yMax), color, (Vector2)RotateUV(rotatedDirection, 1));
            vh.AddVert(new Vector3(doorUIRect.xMax, doorUIRect.yMax), color, (Vector2)RotateUV(rotatedDirection, 2));
            vh.AddVert(new Vector3(doorUIRect.xMax, doorUIRect.yMin), color, (Vector2)RotateUV(rotatedDirection, 3));
            vh.AddTriangle(vertexStartIndex, vertexStartIndex+1, vertexStartIndex+2);
            vh.AddTriangle(vertexStartIndex+2, vertexStartIndex+3, vertexStartIndex);
        }

        void IMarkerProviderListener<MinimapBuildingShapeProvider>.Add(MinimapBuildingShapeProvider instance)
        {
            SetVerticesDirty();
        }

        void IMarkerProviderListener<MinimapBuildingShapeProvider>.Remove(MinimapBuildingShapeProvider instance)
        {
            SetVerticesDirty();
        }
    }
}
