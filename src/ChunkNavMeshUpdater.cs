/*
 * Keeps the chunked nav mesh in step with base-building changes by turning event payloads into XZ
 * rectangles and handing them to ChunkNavMesh.EnqueueUpdate. OnEnable registers the listeners and
 * OnDisable removes them with the same keys and handlers. Entity events go through
 * OnBuildingPositionUpdated, which reads the entity's occupied tiles; rectangle events are
 * forwarded as they are.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;

using UnityEngine;

[RequireComponent(typeof(ChunkNavMesh))]
public class ChunkNavMeshUpdater : MonoBehaviour
{
    private ChunkNavMesh m_chunkNavMesh;

    private void OnEnable()
    {
        m_chunkNavMesh = GetComponent<ChunkNavMesh>();

        EventBus.AddListener<BuildingController>(
            BuildingEvents.BUILDING_INSTANTIATED,
            OnBuildingInstantiated);
        EventBus.AddListener<Unity.Entities.Entity>(
            BuildingEvents.ON_BEFORE_REMOVED,
            OnBeforeRemovedBuilding);
        EventBus.AddListener<Rect>(
            FoundationEvents.FOUNDATION_MODIFIED,
            OnFoundationInstantiated);
        EventBus.AddListener<BuildingAddOnController>(
            BuildingEvents.ADDON_INSTANTIATED,
            OnAddOnInstantiated);
        EventBus.AddListener<(Unity.Entities.Entity, RectInt)>(
            RelocateBuildingEvent.UPDATE_NAV_MESH,
            OnBuildingRelocationEnd);

        // Queues every chunk for rebuilding. A later EnqueueUpdate skips any chunk still waiting
        // in that queue, so events that arrive during the rebuild add no second build for those
        // chunks.
        m_chunkNavMesh.BuildNavMeshAll();
    }

    private void OnDisable()
    {
        EventBus.RemoveListener<BuildingController>(
            BuildingEvents.BUILDING_INSTANTIATED,
            OnBuildingInstantiated);
        EventBus.RemoveListener<Unity.Entities.Entity>(
            BuildingEvents.ON_BEFORE_REMOVED,
            OnBeforeRemovedBuilding);
        EventBus.RemoveListener<Rect>(
            FoundationEvents.FOUNDATION_MODIFIED,
            OnFoundationInstantiated);
        EventBus.RemoveListener<BuildingAddOnController>(
            BuildingEvents.ADDON_INSTANTIATED,
            OnAddOnInstantiated);
        EventBus.RemoveListener<(Unity.Entities.Entity, RectInt)>(
            RelocateBuildingEvent.UPDATE_NAV_MESH,
            OnBuildingRelocationEnd);
    }

    /// <summary>
    /// Tile coordinates become a Rect whose x and y are compared with the X and Z of each chunk's
    /// nav mesh bounds. For example, min (4, 6) and size (2, 3) give x from 4 to 6 and z from 6 to
    /// 9.
    /// </summary>
    private void OnBuildingPositionUpdated(Unity.Entities.Entity entity)
    {
        var occupiedTiles = ECS.Get<OccupiedTilesComponent>(entity).OccupiedTiles;
        var rect = new Rect(occupiedTiles.min, occupiedTiles.size);
        m_chunkNavMesh.EnqueueUpdate(rect);
    }

    private void OnFoundationInstantiated(Rect rect)
    {
        m_chunkNavMesh.EnqueueUpdate(rect);
    }

    /// <summary>
    /// Refreshes the chunks under the entity's current occupied tiles, then separately the chunks
    /// under the RectInt carried in the event.
    /// </summary>
    private void OnBuildingRelocationEnd((Unity.Entities.Entity, RectInt) tuple)
    {
        OnBuildingPositionUpdated(tuple.Item1);
        var rect = new Rect(tuple.Item2.min, tuple.Item2.size);
        m_chunkNavMesh.EnqueueUpdate(rect);
    }

    private void OnBuildingInstantiated(BuildingController controller)
    {
        OnBuildingPositionUpdated(controller.Entity);
    }

    /// <summary>
    /// Reads OccupiedTilesComponent, so the entity must still carry it when this event fires.
    /// </summary>
    private void OnBeforeRemovedBuilding(Unity.Entities.Entity buildingEntity)
    {
        OnBuildingPositionUpdated(buildingEntity);
    }

    private void OnAddOnInstantiated(BuildingAddOnController controller)
    {
        // An add-on refreshes the area of its Parent entity's occupied tiles, not an area of its
        // own.
        OnBuildingPositionUpdated(controller.Parent);
    }

    [SerializeField]
    private Rect m_testRect;

    private void BuildAll()
    {
        m_chunkNavMesh.BuildNavMeshAll();
    }

    private void TestRect()
    {
        m_chunkNavMesh.EnqueueUpdate(m_testRect);
    }
}
