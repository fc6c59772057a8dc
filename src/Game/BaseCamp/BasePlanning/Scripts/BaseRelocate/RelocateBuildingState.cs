/*
 * Lets the player move a building that is already placed during base planning. Selecting a
 * building clears its footprint on the zone's entity and terrain grids and spawns a placement
 * preview at the building's current pose. Placing hands the preview's position and rotation to the
 * building through a placement-init component. The done event then writes the building into its
 * new tiles and requests a nav mesh update. Event listeners are added in OnRegister and removed in
 * OnClear, while OnEnter and OnLeave bracket each session. m_currentSelectBuilding and
 * m_buildingMapInfo carry the selection and the grid data saved from it between these handlers.
 */
using Oblelin.Engine.Events;
using Unity.Entities;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Oblelin.Game.Input;
using Oblelin.Game.Building;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Oblelin.Game.UI;
using Oblelin.Engine.GeneralECS.Transform;
using Unity.Mathematics;
using Unity.Transforms;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Game.General.Building;

namespace Game.BaseCamp.BasePlanning.Scripts.BaseRelocate
{
    public class RelocateBuildingState : BasePlanningBaseState
    {
        /// <summary>
        /// Config of the selected building, read in OnBuildingSelected to build the preview and set
        /// back to null once relocation finishes.
        /// </summary>
        private BuildingConfig m_buildingConfig;
        /// <summary>
        /// Grid overlay instance; any existing one is destroyed before a new one is instantiated,
        /// and again on leave or completion, so at most one is kept.
        /// </summary>
        private GridPreviewLogic m_gridPreview;
        /// <summary>
        /// Cached in OnEnter. ResetBuildingMapInfo, UpdateMapOnBuildingSelected and
        /// OnBuildingRelocationDone read the map settings or current zone entity through it, so
        /// those handlers rely on OnEnter having run first.
        /// </summary>
        private CurrentZoneSystemGroup m_zoneProvider;
        /// <summary>
        /// Entity.Null means no building is selected; only changed through SetSelectedBuilding.
        /// </summary>
        private Entity m_currentSelectBuilding;

        /// <summary>
        /// Snapshot of grid data taken from the selected building's footprint, written back by
        /// ResetBuildingMapInfo when the session ends with the building still selected.
        /// </summary>
        private BuildingMapInfo m_buildingMapInfo;

        /// <summary>
        /// Handlers are bound here rather than in OnEnter, so they stay subscribed between sessions
        /// until OnClear removes the same three method groups; the two lists must be kept in step.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            EventBus.AddListener<Entity>(RelocateBuildingEvent.SELECT_BUILDING, OnBuildingSelected);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.PLACE_BUILDING, OnRelocateBuilding);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, OnBuildingRelocationDone);
        }

        public override void OnClear()
        {
            base.OnClear();
            
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.SELECT_BUILDING, OnBuildingSelected);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.PLACE_BUILDING, OnRelocateBuilding);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, OnBuildingRelocationDone);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            SetSelectedBuilding(Entity.Null);
            m_zoneProvider = ECS.EntityManager.World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            EventBus.Dispatch(RelocateBuildingEvent.RELOCATE_STATE_ENTER);
        }

        public override void OnLeave()
        {
            base.OnLeave();
            
            // Teardown order: announce the leave, drop the grid overlay, remove the preview,
            // restore the footprint, then clear the outline, and only after that reset the
            // selection.
            EventBus.Dispatch(RelocateBuildingEvent.RELOCATE_STATE_LEAVE);
            
            if(m_gridPreview != null)
                Object.Destroy(m_gridPreview.gameObject);
            
            // Restoring the material and ending the placement are tied to a live preview, so a
            // session that never selected a building skips them.
            if (ECS.EntityManager.Exists(m_previewEntity))
            {
                if (m_previewEntity != Entity.Null)
                {
                    RestoreSelectedBuildingMat(m_currentSelectBuilding);
                    EventBus.Dispatch(BuildingEvents.BUILDING_PLACEMENT_END, m_previewEntity);
                }
                ECS.EntityManager.DestroyEntity(m_previewEntity);
            }

            // Puts back the entity and terrain values captured when this building was selected,
            // for a move that was not completed.
            if (ECS.Exists(m_currentSelectBuilding))
            {
                ResetBuildingMapInfo(m_currentSelectBuilding);
            }

            // Sent before the selection is reset so listeners receive the building that was
            // selected, or Entity.Null if none was.
            EventBus.Dispatch(RelocateBuildingEvent.CLEAR_BUILDING_OUTLINE, m_currentSelectBuilding);
            
            SetSelectedBuilding(Entity.Null);
        }

        public override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            // Back input only asks the planning state machine to switch to Normal; this method
            // does no cleanup itself.
            if (InputManager.BasePlanning.Back.triggered)
            {
                EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
            }
        }

        /// <summary>
        /// Handles PLACE_BUILDING. The request is ignored unless the cursor is on the grid, not
        /// over UI, a preview exists and CanBuild passes. Otherwise the building is moved by
        /// attaching a BuildingPlacementInitComponent that carries the preview's world position and
        /// rotation, with animation off and the relocate source.
        /// </summary>
        private void OnRelocateBuilding(Entity building)
        {
            if (m_mouse.IsMouseOnGrid && !OblelinInputModule.IsOverUIElement() && ECS.Exists(m_previewEntity))
            {
                if(!CanBuild()) return;

                var translation = ECS.Get<LocalToWorld>(m_previewEntity);

                // The building and, through UpdateBuildingAddons, its add-on children receive
                // StaticTransformComponent along with the placement request.
                ECS.Add<StaticTransformComponent>(building);
                ECS.Add(building, new BuildingPlacementInitComponent
                    {
                       Position = translation.Position,
                       Rotation = translation.Rotation,
                       Animate = false,
                       Source = AddSource.RELOCATE_BUILDING
                    });
                UpdateBuildingAddons(building);
            }
        }

        /// <summary>
        /// Adds StaticTransformComponent to each child in the building's ChildEntityGroup buffer
        /// that has an AddOnComponent. The additions are queued in a command buffer and played back
        /// after the loop, because a structural change made directly on the EntityManager would
        /// invalidate the DynamicBuffer being iterated. The TempJob allocation is disposed right
        /// after playback.
        /// </summary>
        private void UpdateBuildingAddons(Entity building)
        {
            EntityCommandBuffer ecb = new EntityCommandBuffer(Unity.Collections.Allocator.TempJob);

            var buffer = ECS.EntityManager.GetBuffer<ChildEntityGroup>(building);
            for (int i = 0; i < buffer.Length; i++)
            {
                var item = buffer[i];
                if (ECS.EntityManager.HasComponent<AddOnComponent>((Entity)item))
                {
                    ecb.AddComponent<StaticTransformComponent>((Entity)item);
                }
            }

            ecb.Playback(ECS.EntityManager);
            ecb.Dispose();
        }

        /// <summary>
        /// Undoes UpdateMapOnBuildingSelected: every tile in the rect saved at selection gets the
        /// saved entity and terrain values written back, then the entry tiles are recalculated with
        /// false.
        /// </summary>
        private void ResetBuildingMapInfo(Entity building)
        {
            var mapSettings = m_zoneProvider.MapSettings;

            var mapEntityData = ECS.EntityManager.GetBuffer<MapEntityData>(m_zoneProvider.CurrentZoneEntity).Reinterpret<Entity>();
            var mapTerrainData = ECS.EntityManager.GetBuffer<MapTerrainData>(m_zoneProvider.CurrentZoneEntity);
            var occupiedRect = m_buildingMapInfo.OccupiedTiles;

            // RectInt max bounds are exclusive: xMin 2, xMax 4, yMin 5, yMax 6 covers only tiles
            // (2,5) and (3,5), and an empty rect runs no iterations.
            for (int x = occupiedRect.xMin; x < occupiedRect.xMax; x++)
            {
                for (int y = occupiedRect.yMin; y < occupiedRect.yMax; y++)
                {
                    int index = GridUtils.GridToIndex(new int2(x, y), mapSettings.MapSize);
                    mapEntityData[index] = m_buildingMapInfo.MapEntityData;
                    mapTerrainData[index] = m_buildingMapInfo.MapTerrainData;
                }
            }

            if (ECS.EntityManager.HasComponent<EntryTilesComponent>(building))
            {
                var entryRect = ECS.EntityManager.GetComponentData<EntryTilesComponent>(building).EntryRect;
                BuildingManagementHelper.RecalculateEntryTile(entryRect, mapSettings.MapSize, mapTerrainData, false);
            }
        }

        /// <summary>
        /// Clears the building's footprint so it reads as empty foundation while being moved. Each
        /// occupied tile's current values are copied into m_buildingMapInfo, then its entity is set
        /// to Entity.Null and its terrain to EmptyFoundation, and the rect is saved for
        /// ResetBuildingMapInfo. Entry tiles are recalculated with true, while the reset and
        /// completion paths pass false.
        /// </summary>
        private void UpdateMapOnBuildingSelected(Entity building)
        {
            var mapSettings = m_zoneProvider.MapSettings;

            var occupiedRect = ECS.Get<OccupiedTilesComponent>(building).OccupiedTiles;
            m_buildingMapInfo.OccupiedTiles = occupiedRect;
            var zoneProvider = ECS.GetExistingSystem<CurrentZoneSystemGroup>();
            var mapEntityData = ECS.EntityManager.GetBuffer<MapEntityData>(zoneProvider.CurrentZoneEntity).Reinterpret<Entity>();
            var mapTerrainData = ECS.EntityManager.GetBuffer<MapTerrainData>(zoneProvider.CurrentZoneEntity);

            for (int x = occupiedRect.xMin; x < occupiedRect.xMax; x++)
            {
                for (int y = occupiedRect.yMin; y < occupiedRect.yMax; y++)
                {
                    int index = GridUtils.GridToIndex(new int2(x, y), mapSettings.MapSize);

                    m_buildingMapInfo.MapEntityData = mapEntityData[index];
                    m_buildingMapInfo.MapTerrainData = mapTerrainData[index];

                    mapEntityData[index] = Entity.Null;
                    mapTerrainData[index] = MapTerrainData.EmptyFoundation;
                }
            }

            if (ECS.EntityManager.HasComponent<EntryTilesComponent>(building))
            {
                var entryRect = ECS.EntityManager.GetComponentData<EntryTilesComponent>(building).EntryRect;
                BuildingManagementHelper.RecalculateEntryTile(entryRect, mapSettings.MapSize, mapTerrainData, true);
            }
        }

        private void SetSelectedBuilding(Entity building)
        {
            m_currentSelectBuilding = building;
        }

        /// <summary>
        /// Handles SELECT_BUILDING. Construction sites and buildings tagged UnRelocatable are
        /// rejected before any state changes. Otherwise the footprint is cleared, and the old
        /// preview is replaced by one built from the building's config, placed at its pose, linked
        /// back through BuildingPreviewComponent and tagged with RelocatingBuildingComponent. The
        /// grid overlay, aura and opacity effect are then set up.
        /// </summary>
        private void OnBuildingSelected(Entity building)
        {
            if(IsBuildingInBluePrintMode(building) || IsBuildingUnRelocatable(building)) return;
            
            UpdateMapOnBuildingSelected(building);
            
            SetSelectedBuilding(building);

            m_buildingConfig = ECS.GetConfig<BuildingConfig>(building);
            DestroyPreview();
            CreatePreview(m_buildingConfig, m_buildingConfig.BuildableObjectInfo, m_buildingConfig.RequireFoundation, m_buildingConfig.RequireEntryTiles);

            var buildingTranslation = ECS.EntityManager.GetComponentData<LocalToWorld>(building);
            // Translation, Rotation and LocalToWorld are all set, so the preview's world matrix
            // already holds the building's pose before the transform systems next run.
            ECS.Set(m_previewEntity, new Translation{Value = buildingTranslation.Position});
            ECS.Set(m_previewEntity, new Rotation { Value = buildingTranslation.Rotation });
            ECS.Set(m_previewEntity, buildingTranslation);
            
            ECS.EntityManager.SetComponentData(m_previewEntity, new BuildingPreviewComponent
            {
                OriginBuilding = building,
                OccupiedTile =  ECS.EntityManager.GetComponentData<OccupiedTilesComponent>(building).OccupiedTiles,
            });
            
            ECS.Add<RelocatingBuildingComponent>(m_previewEntity);

            if (m_gridPreview != null)
                Object.Destroy(m_gridPreview.gameObject);
            m_gridPreview = Object.Instantiate(BasePlanningConfig.Instance.GridPreview);

            ShowPreviewAura(m_buildingConfig);
            AddAuraMasks(m_buildingConfig);
            ApplySelectedBuildingMat(building);
        }
        

        /// <summary>
        /// Also announces BUILDING_PLACEMENT_START for the new preview; OnLeave and
        /// OnBuildingRelocationDone send the matching BUILDING_PLACEMENT_END.
        /// </summary>
        protected override void CreatePreview(PrefabEntityConfig config, BuildableObjectInfo info, bool requireFoundation, bool requireEntryTiles)
        {
            base.CreatePreview(config, info, requireFoundation, requireEntryTiles);
            EventBus.Dispatch(BuildingEvents.BUILDING_PLACEMENT_START, m_previewEntity);
        }

        /// <summary>
        /// Handles RELOCATE_BUILDING_DONE. It clears the selection and the opacity effect, then
        /// claims the new footprint in the entity grid: any other existing entity found on those
        /// tiles is destroyed and replaced by the building, and tiles already holding it are left
        /// alone. Entry tiles are then recalculated, the nav mesh update is requested, and the
        /// preview and grid overlay are torn down.
        /// </summary>
        private void OnBuildingRelocationDone(Entity building)
        {
            RestoreSelectedBuildingMat(building);
            SetSelectedBuilding(Entity.Null);
            m_buildingConfig = null;
            
            var occupiedRect = ECS.EntityManager.GetComponentData<OccupiedTilesComponent>(building).OccupiedTiles;
            var mapEntityData = ECS.EntityManager.GetBuffer<MapEntityData>(m_zoneProvider.CurrentZoneEntity).Reinterpret<Entity>();
            var mapTerrainData = ECS.EntityManager.GetBuffer<MapTerrainData>(m_zoneProvider.CurrentZoneEntity);
            var mapSettings = m_zoneProvider.MapSettings;

            for (int x = occupiedRect.xMin; x < occupiedRect.xMax; x++)
            {
                for (int y = occupiedRect.yMin; y < occupiedRect.yMax; y++)
                {
                    int index = GridUtils.GridToIndex(new int2(x, y), mapSettings.MapSize);
                    var currentBuilding = mapEntityData[index];
                    if (currentBuilding != building)
                    {
                        if (ECS.EntityManager.Exists(currentBuilding))
                        {
                            ECS.EntityManager.DestroyEntity(currentBuilding);
                        }

                        mapEntityData[index] = building;
                    }
                }
            }

            if (ECS.EntityManager.HasComponent<EntryTilesComponent>(building))
            {
                var entryRect = ECS.EntityManager.GetComponentData<EntryTilesComponent>(building).EntryRect;
                BuildingManagementHelper.RecalculateEntryTile(entryRect, mapSettings.MapSize, mapTerrainData, false);
            }

            // The nav mesh update receives the building paired with its previous footprint from
            // OldOccupiedTilesComponent.
            var oldOccupiedRect = ECS.Get<OldOccupiedTilesComponent>(building).OccupiedTiles;
            EventBus.Dispatch(RelocateBuildingEvent.UPDATE_NAV_MESH,(building, oldOccupiedRect));
            EventBus.Dispatch(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, building);
            if(m_previewEntity!= Entity.Null)EventBus.Dispatch(BuildingEvents.BUILDING_PLACEMENT_END, m_previewEntity);
            Object.Destroy(m_gridPreview.gameObject);
            DestroyPreview();
        }

        private bool IsBuildingInBluePrintMode(Entity building) => ECS.EntityManager.HasComponent<ConstructionSiteComponent>(building);

        private bool IsBuildingUnRelocatable(Entity building) => ECS.EntityManager.HasComponent<UnRelocatableTagComponent>(building);
        
        /// <summary>
        /// Adds BuildingOpacityLogic to the building's GameObject instance only when it has none,
        /// so selecting the same building again does not stack components; Entity.Null is ignored.
        /// </summary>
        private void ApplySelectedBuildingMat(Entity buildingEntity)
        {
            if(buildingEntity == Entity.Null) return;
            var instance = ECS.EntityManager.GetComponentData<UnityInstanceComponent>(buildingEntity).Instance;
            if (!instance.GetComponent<BuildingOpacityLogic>())
            {
                instance.AddComponent<BuildingOpacityLogic>();
            }
        }

        /// <summary>
        /// Counterpart of ApplySelectedBuildingMat: destroys the BuildingOpacityLogic on the
        /// instance when one is present.
        /// </summary>
        private void RestoreSelectedBuildingMat(Entity buildingEntity)
        {
            if(buildingEntity == Entity.Null) return;
            var buildingOpacityLogic = ECS.EntityManager.GetComponentData<UnityInstanceComponent>(buildingEntity).Instance.GetComponent<BuildingOpacityLogic>();
            if (buildingOpacityLogic)
            {
                Object.Destroy(buildingOpacityLogic);
            }
        }
        
        /// <summary>
        /// Grid snapshot from selection: one entity-grid value, one terrain-grid value and the
        /// footprint rect they were read from.
        /// </summary>
        private struct BuildingMapInfo
        {
            public Entity MapEntityData;
            public MapTerrainData MapTerrainData;
            public RectInt OccupiedTiles;
        }
    }
}
