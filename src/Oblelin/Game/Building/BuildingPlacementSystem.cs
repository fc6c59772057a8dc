/*
 * Turns a pending placement request on a building entity into its final placed state. For each
 * entity carrying BuildingPlacementInitComponent it picks the rotation, computes the occupied
 * tiles, keeps the previous footprint as OldOccupiedTiles and stores the new one. Buildings whose
 * config requires a foundation get separate foundation change request entities for their footprint
 * and, if required, their entry tiles, and are raised to the foundation height. It then writes
 * grid position, Translation and Rotation, and either signals a finished relocation or marks the
 * building as placed. The init component is removed through a command buffer after the loop, so
 * each request is handled once.
 */
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.General.Planning;

namespace Oblelin.Game.Building
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Engine.GeneralECS.ZoneManagement;
    using Oblelin.Engine.Serialization;
    using Oblelin.Game.BaseCamp.BasePlanning;
    using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
    using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
    using Oblelin.Game.General.Building;
    using global::Engine.GeneralECS.Runtime.Common;
    using Unity.Collections;
    using Unity.Entities;
    using Unity.Transforms;
    using UnityEngine;

    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class BuildingPlacementSystem : MainThreadSystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // GetExistingSystem returns null if the group has not been created yet; the group is
            // later used only as a source of map settings.
            m_zoneProvider = World.GetExistingSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            // Removal of the init component is recorded here and played back after the loop, then
            // the buffer is disposed within the same update.
            var ecb = new EntityCommandBuffer(Allocator.TempJob);

            // WithStructuralChanges is required because the body adds components and creates
            // entities directly through EntityManager.
            Entities.WithAll<ObjectSizeComponent, ConfigComponent, BuildingPlacementInitComponent>().WithoutBurst()
                .WithStructuralChanges()
                .ForEach((Entity entity, in ObjectSizeComponent objectSizeComponent,
                    in ConfigComponent configComponent, in BuildingPlacementInitComponent buildingPlacementInitComponent) =>
                {
                    var config = EntityManager.GetConfig<BuildingConfig>(configComponent);
                    var position = buildingPlacementInitComponent.Position;
                    // Entities with DisableRotationComponent always use the identity rotation,
                    // whatever rotation the request carries.
                    var rotation = EntityManager.HasComponent<DisableRotationComponent>(entity) ? Unity.Mathematics.quaternion.identity : buildingPlacementInitComponent.Rotation;
                    
                    var occupiedTiles =
                        GridUtils.CalculateOccupiedTiles(objectSizeComponent.Value, position, rotation);
                    
                    // On a first placement there is no existing OccupiedTiles, so OldOccupiedTiles
                    // receives the default value of this empty component.
                    var oldOccupiedTilesComponent = new OccupiedTilesComponent();
                    var isOccupiedTilesExist = EntityManager.HasComponent<OccupiedTilesComponent>(entity);
                    if (isOccupiedTilesExist)
                    {
                        oldOccupiedTilesComponent = EntityManager.GetComponentData<OccupiedTilesComponent>(entity);
                    }

                    // AddComponentData on an entity that already has the component overwrites its
                    // value, so repeated placements keep replacing the old footprint.
                    EntityManager.AddComponentData(entity, new OldOccupiedTilesComponent()
                    {
                        OccupiedTiles = oldOccupiedTilesComponent.OccupiedTiles
                    });

                    EntityManager.AddComponentData(entity, new OccupiedTilesComponent()
                    {
                        OccupiedTiles = occupiedTiles
                    });

                    if (config.RequireFoundation)
                    {
                        var mapSettings = m_zoneProvider.MapSettings;
                        // Raising y here changes the position that Translation and
                        // BuildingPlacedComponent use below, so foundation buildings end up at
                        // FoundationHeight.
                        position.y = mapSettings.FoundationHeight;
                        
                        var entryTiles = GridUtils.CalculateEntryTiles(objectSizeComponent.Value, position, rotation, mapSettings.GridSize);
                        
                        // The footprint request is linked back to the building through
                        // FoundationChangeBuildingComponent; the entry-tile request made below
                        // carries no such link.
                        var foundationEntity = EntityManager.CreateEntity();
                        EntityManager.AddComponentData(foundationEntity, new FoundationChangeRequestComponent()
                        {
                            Rect = occupiedTiles,
                            FoundationType = FoundationType.Normal,
                            NoOverride = true,
                            TerrainType = TerrainType.Any,
                            Animate = buildingPlacementInitComponent.Animate
                        });
                        
                        EntityManager.AddComponentData(foundationEntity, new FoundationChangeBuildingComponent()
                        {
                            Building = entity
                        });
                        
                        // Entry tiles are only considered when a foundation is required, because
                        // this check sits inside that branch.
                        if (config.RequireEntryTiles)
                        {
                            EntityManager.AddComponentData(entity, new EntryTilesComponent()
                            {
                                EntryRect = entryTiles
                            });
                        
                            var entryFoundationEntity = EntityManager.CreateEntity();
                            EntityManager.AddComponentData(entryFoundationEntity, new FoundationChangeRequestComponent()
                            {
                                Rect = entryTiles,
                                FoundationType = FoundationType.Normal,
                                NoOverride = true,
                                TerrainType = TerrainType.Any,
                                Animate = buildingPlacementInitComponent.Animate
                            });
                        }
                    }

                    if (!config.UseFoundationGrid)
                    {
                        // Uses the request's original position rather than the raised one; the
                        // casts truncate toward zero, so 3.7 becomes 3 and -0.5 becomes 0.
                        var tilePosition = BasePlanningUtils.WorldToGrid(buildingPlacementInitComponent.Position);

                        EntityManager.AddComponentData(entity, new GridPositionComponent()
                        {
                            Value = new Unity.Mathematics.int2((int)tilePosition.x, (int)tilePosition.z)
                        });
                    }

                    EntityManager.AddComponentData(entity, new Translation()
                    {
                        Value = position
                    });
                    
                    EntityManager.AddComponentData(entity, new Rotation()
                    {
                        Value = rotation
                    });
                    
                    // A relocated building only dispatches RELOCATE_BUILDING_DONE and does not get
                    // BuildingPlacedComponent, unlike every other source.
                    if (buildingPlacementInitComponent.Source == AddSource.RELOCATE_BUILDING)
                    {
                        EventBus.Dispatch(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, entity);
                    }
                    else
                    {
                        EntityManager.AddComponentData(entity, new BuildingPlacedComponent
                        {
                            Position = position,
                            Rotation = rotation
                        });
                    }

                    ecb.RemoveComponent<BuildingPlacementInitComponent>(entity);
                }).Run();

            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
