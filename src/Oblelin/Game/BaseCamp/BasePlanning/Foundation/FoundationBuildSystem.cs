/*
 * Drives drag-to-place foundation building on the current zone's grid. A START_BUILDING event tags
 * the build-state singleton with the chosen foundation and terrain types and a mouse grid
 * position, which lets the system run. While it runs, OnUpdate copies the snapped mouse cell into
 * the start and end positions. Pressing PlaceBuilding freezes the start point; releasing it pays
 * the cost from the warehouse, turns the dragged rectangle into one change-request entity per grid
 * cell not blocked by a resource, and posts a sound entity. STOP_BUILDING strips these components
 * again and detaches the input handlers.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Oblelin.Game.Input;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Sound;
using Oblelin.Game.Storage;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;
using EventBus = Oblelin.Engine.Events.EventBus;
using Random = UnityEngine.Random;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class FoundationBuildSystem : SystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;
        private ResourceSystem m_resourceSystem;
        /// <summary>
        /// Reusable scratch list that quad-tree queries in OnSetEndPoint fill; it is cleared after
        /// each cell so results never carry over from one cell to the next.
        /// </summary>
        private List<Entity> m_resourcesEntities = new List<Entity>();
        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener<FoundationConfig>(FoundationEvents.START_BUILDING, OnStartBuilding);
            EventBus.AddListener(FoundationEvents.STOP_BUILDING, OnStopBuilding);
            // The system only updates, and OnStartRunning only fires, while a
            // FoundationBuildStateComponent singleton exists, which is between START_BUILDING and
            // STOP_BUILDING.
            RequireSingletonForUpdate<FoundationBuildStateComponent>();
            m_resourceSystem = World.GetOrCreateSystem<ResourceSystem>();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<FoundationConfig>(FoundationEvents.START_BUILDING, OnStartBuilding);
            EventBus.RemoveListener(FoundationEvents.STOP_BUILDING, OnStopBuilding);
        }

        /// <summary>
        /// Attaches the build state to the existing BuildStateComponent singleton; adding the mouse
        /// position component is what lets OnUpdate's ForEach match this entity.
        /// </summary>
        private void OnStartBuilding(FoundationConfig config)
        {
            var entity = GetSingletonEntity<BuildStateComponent>();
            var state = new FoundationBuildStateComponent()
            {
                FoundationType = config.FoundationType,
                TerrainType = config.TerrainType
            };
            EntityManager.AddComponentData(entity, state);
            EntityManager.AddComponent<MouseGridPositionComponent>(entity);
        }

        /// <summary>
        /// Undoes OnStartBuilding. The cost and placing components exist only in the middle of a
        /// drag, hence the HasComponent checks. The input handlers are removed here as well as in
        /// OnStopRunning, and removing an unsubscribed delegate does nothing, so the double removal
        /// is harmless.
        /// </summary>
        private void OnStopBuilding()
        {
            var entity = GetSingletonEntity<BuildStateComponent>();

            EntityManager.RemoveComponent<FoundationBuildStateComponent>(entity);
            EntityManager.RemoveComponent<MouseGridPositionComponent>(entity);

            if (EntityManager.HasComponent<OccupiedTilesCostComponent>(entity))
            {
                EntityManager.RemoveComponent<OccupiedTilesCostComponent>(entity);
            }

            if (EntityManager.HasComponent<FoundationPlacingComponent>(entity))
            {
                EntityManager.RemoveComponent<FoundationPlacingComponent>(entity);
            }

            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started -= OnSetStartPoint;
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.canceled -= OnSetEndPoint;
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            // Handlers are bound only while the system runs, so presses outside foundation mode
            // never reach OnSetStartPoint or OnSetEndPoint.
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started += OnSetStartPoint;
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.canceled += OnSetEndPoint;
        }

        protected override void OnStopRunning()
        {
            base.OnStopRunning();
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started -= OnSetStartPoint;
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.canceled -= OnSetEndPoint;
        }

        protected override void OnUpdate()
        {
            Entities.ForEach((Entity entity, ref FoundationBuildStateComponent state, in MouseGridPositionComponent mouseGridPosition) =>
            {
                if (!mouseGridPosition.IsMouseOnGrid)
                    return;

                // Before the button is pressed, both corners follow the mouse and give a one-cell
                // preview. Once FoundationPlacingComponent is present, the start stays fixed and
                // only the end follows, so the drag spans a rectangle. Frames with the mouse off
                // the grid leave both positions unchanged.
                if (!EntityManager.HasComponent<FoundationPlacingComponent>(entity))
                {
                    state.StartPosition = mouseGridPosition.FoundationSnappedGridPosition;
                }

                state.EndPosition = mouseGridPosition.FoundationSnappedGridPosition;
            }).WithoutBurst().Run();
        }

        /// <summary>
        /// Button press starts a drag; the managed cost component added here is read and removed
        /// again on release.
        /// </summary>
        private void OnSetStartPoint(InputAction.CallbackContext context)
        {
            var entity = GetSingletonEntity<FoundationBuildStateComponent>();
            EntityManager.AddComponentObject(entity, new OccupiedTilesCostComponent());
            EntityManager.AddComponent<FoundationPlacingComponent>(entity);
        }

        /// <summary>
        /// Reports whether at least one grid cell of rect is free for a foundation: no entry tiles,
        /// no building or derelict building in that map slot, buildable, and not water. Cells whose
        /// index falls outside the terrain buffer are skipped, so a rect lying wholly off the map
        /// yields false.
        /// </summary>
        private static bool CanBuildFoundation(RectInt rect, MapSettingsComponent mapSettings, QuadTree<Entity> resources)
        {
            var canBuild = false;

            var entity = ECS.CurrentZoneQuery.GetSingletonEntity();
            var mapEntities = ECS.GetDynamicBuffer<MapEntityData>(entity).Reinterpret<Entity>();
            var mapTerrainDatas = ECS.GetDynamicBuffer<MapTerrainData>(entity);
            // The list is borrowed from the pool and returned when pooledList is disposed at
            // method exit.
            using var pooledList = ListPool<Entity>.Get(out var resourcesEntities);

            for (var i = 0; i < rect.width; i += mapSettings.GridSize.x)
            {
                for (var j = 0; j < rect.height; j += mapSettings.GridSize.y)
                {
                    var gridPosition = new int2(rect.xMin + i, rect.yMin + j);
                    var index = GridUtils.GridToIndex(gridPosition, mapSettings.MapSize);
                    if (index < 0 || index >= mapTerrainDatas.Length)
                        continue;

                    var mapTerrainData = mapTerrainDatas[index];
                    resources.QueryData(gridPosition,
                        new int2(gridPosition.x + mapSettings.GridSize.x, gridPosition.y + mapSettings.GridSize.y),
                        resourcesEntities);

                    foreach (var resourceEntity in resourcesEntities)
                    {
                        if (!ECS.Exists(resourceEntity))
                            continue;
                        if (ECS.Has<ResourceBlockBuildingsComponent>(resourceEntity) &&
                            !ECS.Has<StumpStageComponent>(resourceEntity) &&
                            !ECS.Has<ResourceNodeBlockedComponent>(resourceEntity))
                        {
                            break;
                        }
                    }

                    resourcesEntities.Clear();

                    var mapEntity = mapEntities[index];
                    if (mapTerrainData.EntryTileCount <= 0 &&
                        !ECS.Has<BuildingComponent>(mapEntity) &&
                        !ECS.Has<DerelictBuildingComponent>(mapEntity) &&
                        mapTerrainData.IsBuildable &&
                        mapTerrainData.TerrainType != TerrainType.Water)
                    {
                        canBuild = true;
                    }
                }
            }

            return canBuild;
        }

        /// <summary>
        /// Sound requests travel as standalone entities carrying the rect and whether to play the
        /// denial.
        /// </summary>
        private void PostSoundEvent(RectInt rect, bool deny)
        {
            var entity = EntityManager.CreateEntity();
            EntityManager.AddComponentData(entity, new FoundationBuildSoundComponent()
            {
                Rect = rect,
                Deny = deny
            });
        }

        /// <summary>
        /// Button release turns the finished drag into foundation change requests.
        /// </summary>
        private void OnSetEndPoint(InputAction.CallbackContext context)
        {
            var entity = GetSingletonEntity<FoundationBuildStateComponent>();
            var state = EntityManager.GetComponentData<FoundationBuildStateComponent>(entity);
            var occupiedTilesCost = EntityManager.GetComponentObject<OccupiedTilesCostComponent>(entity).Value;
            var mapSettings = m_zoneProvider.MapSettings;
            EntityManager.SetComponentData(entity, state);

            // Taking min and max lets the drag go in any direction, and adding one GridSize makes
            // both corner cells inclusive. Example with GridSize (2,2), start (4,6) and end (0,2):
            // min is (0,2) and max is (4,6), so rect is at (0,2) with size 6x6, which is 3x3
            // cells.
            var min = math.min(state.StartPosition, state.EndPosition);
            var max = math.max(state.StartPosition, state.EndPosition);
            var rect = new RectInt(min.x, min.y, max.x - min.x + mapSettings.GridSize.x,
                max.y - min.y + mapSettings.GridSize.y);

            var warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            var resourceQuadTree = m_resourceSystem.GetResources(m_zoneProvider.ZoneId);

            var deny = false;
            
            // Requests are made only when the warehouse holds the full cost. The cost is then
            // taken once after the loop, whatever number of cells received a request.
            if (warehouse.Has(occupiedTilesCost))
            {
                for (var i = 0; i < rect.width; i += mapSettings.GridSize.x)
                {
                    for (var j = 0; j < rect.height; j += mapSettings.GridSize.y)
                    {
                        resourceQuadTree.QueryData(new float2(rect.x + i, rect.y + j),
                            new float2(rect.x + i + mapSettings.GridSize.x, rect.y + j + mapSettings.GridSize.y),
                            m_resourcesEntities);

                        var hasResource = false;

                        for (var k = 0; k < m_resourcesEntities.Count; k++)
                        {
                            var resourceEntity = m_resourcesEntities[k];
                            // A cell is skipped when any live resource in it blocks buildings and
                            // is not a stump.
                            if (EntityManager.Exists(resourceEntity) &&
                                EntityManager.HasComponent<ResourceBlockBuildingsComponent>(resourceEntity) &&
                                !EntityManager.HasComponent<StumpStageComponent>(resourceEntity))
                            {
                                hasResource = true;
                                break;
                            }
                        }

                        if (!hasResource)
                        {
                            // Each free cell gets its own one-cell request entity, which
                            // FoundationChangeRequestSystem applies later.
                            var buildRequestEntity = EntityManager.CreateEntity();
                            EntityManager.AddComponentData(buildRequestEntity, new FoundationChangeRequestComponent()
                            {
                                Rect = new RectInt(rect.x + i, rect.y + j, mapSettings.GridSize.x, mapSettings.GridSize.y),
                                FoundationType = state.FoundationType,
                                TerrainType = state.TerrainType,
                                Animate = true
                            });
                        }

                        m_resourcesEntities.Clear();
                    }
                }

                warehouse.Remove(occupiedTilesCost);
            }
            else
            {
                deny = true;
                Debug.LogWarning("No enough resource or blocked by resource");
            }

            // This runs after the requests are made and whether or not the cost was paid, so its
            // result only shapes the sound.
            var canBuild = CanBuildFoundation(rect, mapSettings, resourceQuadTree);
            // The deny flag sent to the sound is true when funds were lacking or no cell is
            // free.
            PostSoundEvent(rect, !canBuild || deny);

            // Removing the placing component makes OnUpdate track the start point again for the
            // next drag.
            EntityManager.RemoveComponent<OccupiedTilesCostComponent>(entity);
            EntityManager.RemoveComponent<FoundationPlacingComponent>(entity);

            m_resourcesEntities.Clear();
        }
    }
}
