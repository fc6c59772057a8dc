/*
 * Drag-to-deconstruct mode for base planning. A START event adds the deconstruction state and
 * mouse grid position to the build-state singleton entity and subscribes to the place-building
 * input. Pressing records the start cell and adds the tile marker, which together with the state
 * lets OnUpdate run and preview the dragged rectangle each frame. Releasing destroys every
 * destructible building that overlaps the rectangle, refunds part of its cost, clears its map
 * tiles and may request foundation removal. STOP removes the components and input handlers again.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Singletons;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.InputSystem;
using Oblelin.Engine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Deconstruction
{
    public class DeconstructionSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Set on press and cleared on release or STOP, so a release without a matching press is
        /// ignored.
        /// </summary>
        private bool                        m_hasStartPoint;

        private CurrentZoneSystemGroup      m_zoneProvider;

        /// <summary>
        /// Snapshot of the mouse grid position taken at press; the live component on the singleton
        /// supplies the other corner.
        /// </summary>
        private MouseGridPositionComponent  m_startGridPositionComponent;

        /// <summary>
        /// Buildings that have a Unity instance or are construction sites, excluding those tagged
        /// undestructible.
        /// </summary>
        private EntityQuery m_buildingQuery;
        
        protected override void OnCreate()
        {
            base.OnCreate();

            EventBus.AddListener(DeconstructionEvents.START, OnStart);
            EventBus.AddListener(DeconstructionEvents.STOP, OnStop);
            // Together with the tile marker added on press, this keeps OnUpdate from running
            // outside an active drag.
            RequireSingletonForUpdate<DeconstructionStateComponent>();
            RequireSingletonForUpdate<DeconstructTileComponent>();

            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            m_buildingQuery = GetEntityQuery(new EntityQueryDesc()
            {
                All = new []
                {
                    ComponentType.ReadOnly<BuildingComponent>()
                },
                Any = new []
                {
                    ComponentType.ReadOnly<UnityInstanceComponent>(),
                    ComponentType.ReadOnly<ConstructionSiteComponent>()
                },
                None = new[]
                {
                    ComponentType.ReadOnly<UndestructibleTagComponent>()
                }
            });
            
            RequireForUpdate(ECS.CreateReadOnlyQuery<MouseGridPositionComponent>());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventBus.RemoveListener(DeconstructionEvents.START, OnStart);
            EventBus.RemoveListener(DeconstructionEvents.STOP, OnStop);
        }

        private void OnStart()
        {
            Entity buildStateEntity = GetSingletonEntity<BuildStateComponent>();
            EntityManager.AddComponent<DeconstructionStateComponent>(buildStateEntity);
            EntityManager.AddComponent<MouseGridPositionComponent>(buildStateEntity);
            
            // Subscribed only while the mode is active; OnStop removes the same handlers.
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started  += OnSetStartPoint;
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.canceled += OnSetEndPoint;

            // Reset so that no position from an earlier session is used.
            m_startGridPositionComponent = new MouseGridPositionComponent();
        }

        private void OnStop()
        {
            Entity buildStateEntity = GetSingletonEntity<BuildStateComponent>();
            EntityManager.RemoveComponent<DeconstructionStateComponent>(buildStateEntity);
            EntityManager.RemoveComponent<MouseGridPositionComponent>(buildStateEntity);
            // The tile marker is still present if STOP arrives in the middle of a drag.
            EntityManager.RemoveComponent<DeconstructTileComponent>(buildStateEntity);
            
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started  -= OnSetStartPoint;
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.canceled -= OnSetEndPoint;
            
            m_hasStartPoint = false;
        }
        
        private void OnSetStartPoint(InputAction.CallbackContext context)
        {
            Entity buildStateEntity = GetSingletonEntity<BuildStateComponent>();
            m_startGridPositionComponent = EntityManager.GetComponentData<MouseGridPositionComponent>(buildStateEntity);
            EntityManager.AddComponent<DeconstructTileComponent>(buildStateEntity);
            
            EventBus.Dispatch(DeconstructionEvents.START_DRAG);
            
            m_hasStartPoint = true;
        }

        private void OnSetEndPoint(InputAction.CallbackContext context)
        {
            if (! m_hasStartPoint)
            {
                return;
            }

            // deconstruct is cancel if pointer is currently over UI element
            if (OblelinInputModule.IsOverUIElement())
            {
                // The drag is abandoned and planning returns to the Normal state without touching
                // any building.
                m_hasStartPoint = false;
                EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
                return;
            }

            MapSettingsComponent mapSettings = m_zoneProvider.MapSettings;
            Entity buildStateEntity = GetSingletonEntity<BuildStateComponent>();
            
            MouseGridPositionComponent endGridPositionComponent = EntityManager.GetComponentData<MouseGridPositionComponent>(buildStateEntity);
            // The rectangle spans from the cell under the pointer at press to the cell under it
            // now.
            RectInt rect = GetRect(m_startGridPositionComponent, endGridPositionComponent, mapSettings);

            bool hasBuilding = false;
            
            // The query is copied into an array first, so destroying entities inside the loop does
            // not disturb the iteration; the array is disposed when the block ends.
            using (var entities = m_buildingQuery.ToEntityArray(Allocator.TempJob))
            {
                for (int i = 0; i < entities.Length; i++)
                {
                    Entity entity = entities[i];
                    var buildingRect = EntityManager.GetComponentData<OccupiedTilesComponent>(entity).OccupiedTiles;
                    if (rect.Overlaps(buildingRect))
                    {
                        // Listeners are told before destruction, while the entity can still be
                        // read. The config is fetched and the tiles cleared before DestroyEntity
                        // for the same reason. REMOVED carries the config because the entity is
                        // gone by then.
                        EventBus.Dispatch(BuildingEvents.ON_BEFORE_REMOVED, entity);
                        EntityConfig entityConfig = ECS.GetConfig<EntityConfig>(entity);
                        ReturnResourcesToPlayer(entityConfig as IBuildableObjectInfo);
                        UpdateMapEntityData(entity);

                        EntityManager.DestroyEntity(entity);
                        hasBuilding = true;
                        
                        EventBus.Dispatch(BuildingEvents.REMOVED, entityConfig);
                    }
                }

                Entity foundationEntity = EntityManager.CreateEntity();
                // Foundation removal is requested unless the rectangle is exactly one grid cell
                // and that cell hit a building. A single click on a building removes only the
                // building, while any larger drag or a click on empty ground also clears
                // foundation.
                if (rect.width != mapSettings.GridSize.x ||
                    rect.height != mapSettings.GridSize.y ||
                    !hasBuilding)
                {
                    EntityManager.AddComponentData(foundationEntity, new FoundationChangeRequestComponent()
                    {
                        Rect            = rect,
                        FoundationType = FoundationType.None,
                        TerrainType     = TerrainType.Any
                    });
                    EventBus.Dispatch(FoundationEvents.ON_REMOVED, rect);
                }
                    
                    
                m_hasStartPoint = false;
                // Removing the tile marker stops OnUpdate's preview until the next press.
                EntityManager.RemoveComponent<DeconstructTileComponent>(buildStateEntity);
                
                EventBus.Dispatch(DeconstructionEvents.DECONSTRUCTION_DONE);
                EventBus.Dispatch(DeconstructionEvents.STOP_DRAG);
            }
        }

        /// <summary>
        /// Runs only during a drag; it draws the current rectangle with the blocked material and
        /// broadcasts it every frame.
        /// </summary>
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entity buildStateEntity = GetSingletonEntity<BuildStateComponent>();
            MapSettingsComponent mapSettings = m_zoneProvider.MapSettings;

            MouseGridPositionComponent endGridPositionComponent = EntityManager.GetComponentData<MouseGridPositionComponent>(buildStateEntity);
            RectInt rect = GetRect(m_startGridPositionComponent, endGridPositionComponent, mapSettings);

            DynamicBuffer<MapTerrainData> tileTerrainBuffer =
                GetBufferFromEntity<MapTerrainData>(false)[m_zoneProvider.CurrentZoneEntity];
            
            BasePlanningRenderer.DrawFoundation(null, rect, mapSettings, tileTerrainBuffer, BasePlanningConfig.Instance.FoundationMesh, BasePlanningConfig.Instance.BlockedMaterial);
            
            EventBus.Dispatch(DeconstructionEvents.DECONSTRUCTION_COVER, rect);
        }

        /// <summary>
        /// Refunds each required item scaled by the return rate and rounded up; for example, 5
        /// items at a rate of 0.5 give 3. An item the warehouse cannot take is skipped whole, while
        /// the remaining items are still tried.
        /// </summary>
        private void ReturnResourcesToPlayer(IBuildableObjectInfo buildableObjectInfo)
        {
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            float returnRate = buildableObjectInfo.BuildableObjectInfo.ResourceReturnRate;

            foreach (ItemQuantity requiredItem in buildableObjectInfo.BuildableObjectInfo.RequiredItems)
            {
                ItemQuantity itemQuantity = requiredItem;
                itemQuantity.Quantity = Mathf.CeilToInt(itemQuantity.Quantity * returnRate);
                if (warehouse.CanAdd(itemQuantity))
                {
                    warehouse.Add(itemQuantity);
                    EventBus.Dispatch(BuildingEvents.ON_BUILDING_REMOVED_ITEM_RETURNED, itemQuantity);
                }
            }
        }

        private void UpdateMapEntityData(Entity building)
        {
            MapSettingsComponent mapSettings = m_zoneProvider.MapSettings;
            RectInt buildingRect = ECS.Get<OccupiedTilesComponent>(building).OccupiedTiles;
            
            CurrentZoneSystemGroup zoneSystemGroup = ECS.GetExistingSystem<CurrentZoneSystemGroup>();
            
            DynamicBuffer<Entity> tileEntityBuffer = ECS.EntityManager.GetBuffer<MapEntityData>(zoneSystemGroup.CurrentZoneEntity).Reinterpret<Entity>();
            
            // xMax and yMax are exclusive, so exactly the occupied tiles are reset to Entity.Null
            // in the zone's tile-to-entity buffer.
            for (int i = buildingRect.xMin; i < buildingRect.xMax; i++)
            {
                for (int j = buildingRect.yMin; j < buildingRect.yMax; j++)
                {
                    int tileIndex = GridUtils.GridToIndex(new int2(i, j), mapSettings.MapSize);
                    tileEntityBuffer[tileIndex] = Entity.Null;
                }
            }
            
        }
        
        /// <summary>
        /// Builds the rectangle from the two snapped corners in either drag direction, widening it
        /// by one grid cell so the far corner's cell is included. For example, start (4,6), end
        /// (2,10) and a grid size of (2,2) give x 2, y 6, width 4 and height 6.
        /// </summary>
        private RectInt GetRect(MouseGridPositionComponent start, MouseGridPositionComponent end, MapSettingsComponent mapSettings)
        {
            int2 startPosition = math.min(start.FoundationSnappedGridPosition, end.FoundationSnappedGridPosition);
            int2 endPosition = math.max(start.FoundationSnappedGridPosition, end.FoundationSnappedGridPosition);
            
            return new RectInt(startPosition.x, startPosition.y, endPosition.x - startPosition.x + mapSettings.GridSize.x, endPosition.y - startPosition.y + mapSettings.GridSize.y);
        }
    }
}
