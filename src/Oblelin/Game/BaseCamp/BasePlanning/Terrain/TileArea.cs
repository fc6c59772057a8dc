/*
 * Base for scene components whose collider marks a region of map tiles for special handling. Each
 * instance listens for ON_AFTER_ZONE_LOAD from Start until OnDestroy, and on each load it snaps
 * the collider's x/z bounds to the foundation grid and passes every tile in that rectangle through
 * the subclass's UpdateTile, writing the result back into the current zone's terrain buffer. It
 * needs a Collider on the same GameObject and exactly one entity with CurrentZoneComponent.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public abstract class TileArea : MonoBehaviour
    {
        private void Start()
        {
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        void OnZoneLoaded(Zone zone)
        {
            var bound = GetComponent<Collider>().bounds;
            var em = World.DefaultGameObjectInjectionWorld.EntityManager;
            var query = em.CreateEntityQuery(ComponentType.ReadOnly<CurrentZoneComponent>());
            var zoneEntity = query.GetSingletonEntity();
            var terrainBuffer = em.GetBuffer<MapTerrainData>(zoneEntity);
            var settings = em.GetComponentData<MapSettingsComponent>(zoneEntity);

            // World x and z are rounded to the nearest tile before snapping to the grid.
            var min = new Vector2Int((int)math.round(bound.min.x), (int)math.round(bound.min.z));
            min = BasePlanningUtils.GetFoundationSnappedPosition(min, new Vector2Int(settings.GridSize.x, settings.GridSize.y));
            var max = new Vector2Int((int)math.round(bound.max.x), (int)math.round(bound.max.z));
            max = BasePlanningUtils.GetFoundationSnappedPosition(max, new Vector2Int(settings.GridSize.x, settings.GridSize.y));
                        
            var rect = new RectInt(min, max - min);
            // Both bounds are inclusive, so snapped min (4,4) and max (8,8) touch x and y from 4
            // through 8, five tiles each way.
            for (int x = rect.xMin; x <= rect.xMax; x++)
            {
                for (int y = rect.yMin; y <= rect.yMax; y++)
                {

                    var index = GridUtils.GridToIndex(new int2(x, y), settings.MapSize);
                    var tile = terrainBuffer[index];
                    // Buffer elements are struct copies, so the updated tile must be assigned back
                    // or the change is lost.
                    terrainBuffer[index] = UpdateTile(tile);

                }
            }
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        /// <summary>
        /// Receives one tile's data and returns the value to store for it.
        /// </summary>
        protected abstract MapTerrainData UpdateTile(MapTerrainData data);
    }
}
