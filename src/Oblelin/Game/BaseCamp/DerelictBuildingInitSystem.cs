/*
 * Turns newly created derelict-building zone objects into placed entities in two passes on each
 * update. The first pass swaps the CreatedZoneObjectComponent for a DerelictBuildingInitComponent
 * that holds the spawn position and rotation. The second pass, which also needs
 * ObjectSizeComponent, moves the position onto the map's foundation height and records the
 * occupied tiles. It can also queue foundation change requests for the footprint and the entry
 * tiles, then adds transform, zone and spawn components. The init marker is removed at the end, so
 * each building is set up once.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Localization.Zone;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// The system runs inside the current-zone group, and it reads that same group's instance for
    /// the zone id and the map settings.
    /// </summary>
    [UpdateInGroup(typeof(Oblelin.Engine.GeneralECS.ZoneManagement.CurrentZoneSystemGroup))]
    public class DerelictBuildingInitSystem : MainThreadSystemBase
    {
        private Oblelin.Engine.GeneralECS.ZoneManagement.CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Cached once here, because both passes in OnUpdate read ZoneId and MapSettings from
            // it.
            m_zoneProvider = World.GetExistingSystem<Oblelin.Engine.GeneralECS.ZoneManagement.CurrentZoneSystemGroup>();
        }

        /// <summary>
        /// Creates a separate request entity that asks for Normal foundation over rect, with
        /// NoOverride set, any terrain and no animation. It returns the entity so the caller can
        /// attach more data: the footprint request gets a building link, the entry-tile request
        /// does not.
        /// </summary>
        Entity RequestFoundationChange(RectInt rect)
        {
            Entity requestEntity = EntityManager.CreateEntity();

            EntityManager.AddComponentData(requestEntity, new FoundationChangeRequestComponent
            {
                Rect = rect,
                FoundationType = FoundationType.Normal,
                NoOverride = true,
                TerrainType = TerrainType.Any,
                Animate = false
            });
            return requestEntity;
        }

        protected override void OnUpdate()
        {
            Entities.WithAll<DerelictBuildingComponent, CreatedZoneObjectComponent>().ForEach((Entity entity, in CreatedZoneObjectComponent createdZoneObjectComponent, in ConfigComponent configComponent) =>
            {
                // Copies the spawn pose into the init component before the source component is
                // removed, so the second pass no longer depends on CreatedZoneObjectComponent.
                EntityManager.AddComponentData<DerelictBuildingInitComponent>(entity, new DerelictBuildingInitComponent
                {
                    Position = createdZoneObjectComponent.Position,
                    Rotation = createdZoneObjectComponent.Rotation,
                });
                // Once this component is gone, the entity stops matching this pass, so the
                // hand-off happens only once.
                EntityManager.RemoveComponent<CreatedZoneObjectComponent>(entity);
            }).WithoutBurst().WithStructuralChanges().Run();

            // Allocated as TempJob and disposed right after playback at the end of this update.
            var ecb = new EntityCommandBuffer(Unity.Collections.Allocator.TempJob);
            Entities.WithAll<ObjectSizeComponent>().ForEach((Entity entity, ref ObjectSizeComponent objectSizeComponent, in ConfigComponent configComponent, in DerelictBuildingInitComponent buildingEntityInitComponent) =>
            {
                ConfigId zone = m_zoneProvider.ZoneId;

                DerelictBuildingConfig config = EntityManagerHelper.GetConfig<DerelictBuildingConfig>(EntityManager, configComponent);

                float3 pos = buildingEntityInitComponent.Position;
                quaternion prev_rot = buildingEntityInitComponent.Rotation;
                // Only y is overwritten. x and z keep the spawn position, so the footprint, the
                // translation and the foundation all sit on the map's foundation plane.
                pos.y = m_zoneProvider.MapSettings.FoundationHeight;

                // Computed from the object size, the adjusted position and the rotation. The same
                // rect is stored on the entity and sent as the foundation request, which keeps the
                // two in step.
                RectInt occupiedTilesRect = GridUtils.CalculateOccupiedTiles(objectSizeComponent.Value, pos, prev_rot);

                EntityManager.AddComponentData(entity, new OccupiedTilesComponent
                {
                    OccupiedTiles = occupiedTilesRect
                });

                if (config.RequireFoundation)
                {
                    Entity foundationChangeRequestEntity = RequestFoundationChange(occupiedTilesRect);
                    // Links the footprint request back to the building entity that caused it.
                    EntityManager.AddComponentData(foundationChangeRequestEntity, new FoundationChangeBuildingComponent
                    {
                        Building = entity
                    });

                    // Entry tiles are handled only when RequireFoundation is also set. Otherwise
                    // this flag has no effect.
                    if (config.RequireEntryTiles)
                    {
                        var entryRect = GridUtils.CalculateEntryTiles(objectSizeComponent.Value, pos, prev_rot, m_zoneProvider.MapSettings.GridSize);
                        RequestFoundationChange(entryRect);
                        EntityManager.AddComponentData(entity, new EntryTilesComponent
                        {
                            EntryRect = entryRect,
                        });
                    }
                }

                EntityManager.AddComponentData(entity, new Translation
                {
                    Value = pos
                });

                EntityManager.AddComponentData(entity, new Rotation
                {
                    Value = prev_rot
                });

                EntityManager.AddSharedComponentData(entity, new Oblelin.Engine.GeneralECS.ZoneManagement.ZoneComponent
                {
                    Zone = zone
                });

                EntityManager.AddComponent<Oblelin.Engine.GeneralECS.Transform.DynamicTransformComponent>(entity);
                EntityManager.AddComponent<LocalToWorld>(entity);
                EntityManager.AddComponent<Oblelin.Engine.GeneralECS.Common.SpawnComponent>(entity);

                // The marker removal goes through the command buffer, so it is applied after the
                // loop and not while the query is being iterated.
                ecb.RemoveComponent<DerelictBuildingInitComponent>(entity);
            })
            .WithoutBurst()
            .WithStructuralChanges()
            .Run();

            // Playback applies the queued removals, so these entities do not match the second pass
            // on later updates.
            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
