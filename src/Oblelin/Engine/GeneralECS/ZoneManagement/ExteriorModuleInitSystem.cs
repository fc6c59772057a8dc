/*
 * Finishes placing a newly spawned exterior module. Each entity still carrying
 * ExteriorModuleInitComponent is attached to its building and given the grid tiles it covers, a
 * grid cell, a pose local to the building, the current zone, and empty child and production
 * buffers. It also spawns a foundation change request over the covered tiles and dispatches a
 * build event with the module's config value. The init component is removed through a command
 * buffer that plays back after the loop, so a module goes through this once.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Unity.Entities;
using Unity.Transforms;
using Unity.Mathematics;
using Oblelin.Game.Building;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Game.General.Building;
using Oblelin.Game.Production;
using Unity.Collections;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public partial class ExteriorModuleInitSystem : MainThreadSystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetExistingSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            var ecb = new EntityCommandBuffer(Allocator.Temp);
            // Structural changes are allowed because the body adds components and buffers and
            // creates entities directly through EntityManager.
            Entities.WithStructuralChanges().ForEach((Entity entity,
                ref ObjectSizeComponent objectSizeComponent,
                in ConfigComponent configComponent,
                in ExteriorModuleInitComponent exteriorModuleInitComponent) =>
            {
                var zone = m_zoneProvider.ZoneId;
                ExteriorModuleConfig config = EntityManagerHelper.GetConfig<ExteriorModuleConfig>(EntityManager, configComponent); 
                
                var parentRot = EntityManager.GetComponentData<Rotation>(exteriorModuleInitComponent.BelongToBuilding).Value;
                var rotation = exteriorModuleInitComponent.Rotation;
                // The building's rotation is undone so the module's rotation is stored relative to
                // its parent; with an unrotated parent this is just the module's own rotation.
                var relativeRotation = math.mul(math.inverse(parentRot), rotation);
                var parentPos = EntityManager.GetComponentData<Translation>(exteriorModuleInitComponent.BelongToBuilding).Value;
                var position = exteriorModuleInitComponent.Position;
                // The offset from the building is turned into the building's local frame. For
                // example, an unrotated building at (10, 0, 5) and a module at (12, 0, 5) give a
                // local position of (2, 0, 0).
                var relativePos = math.mul(math.inverse(parentRot), exteriorModuleInitComponent.Position - parentPos);
                var parentEntity = exteriorModuleInitComponent.BelongToBuilding;

                var childGroup = EntityManager.GetBuffer<ChildEntityGroup>(parentEntity);
                childGroup.Add(entity);
                EntityManager.AddComponentData(entity,new Parent{ Value = parentEntity });
                
                // Tiles are computed from the unmodified placement position, before its height is
                // overwritten below.
                var occupiedTiles = GridUtils.CalculateOccupiedTiles(
                    objectSizeComponent.Value,
                    position,
                    rotation);
                EntityManager.AddComponentData(entity, new OccupiedTilesComponent { OccupiedTiles = occupiedTiles });
                
                var mapSettings = m_zoneProvider.MapSettings;
                // The flattened height only feeds the grid lookup below; the local translation was
                // already derived from the original position.
                position.y = mapSettings.FoundationHeight;

                var foundationRequestEntity = EntityManager.CreateEntity();
                // A separate request entity asks for a normal foundation over exactly the module's
                // tiles, with NoOverride set and any terrain type accepted.
                EntityManager.AddComponentData(foundationRequestEntity, new FoundationChangeRequestComponent()
                {
                    Rect = occupiedTiles,
                    FoundationType = FoundationType.Normal,
                    NoOverride = true,
                    TerrainType = TerrainType.Any,
                });
                
                var grid = BasePlanningUtils.WorldToGrid(position);
                // The grid's x and z become the 2D cell; the int casts truncate toward zero.
                EntityManager.AddComponentData(entity, new GridPositionComponent
                {
                    Value = new int2((int)grid.x, (int)grid.z)
                });
                
                EntityManager.AddComponentData(entity, new Translation { Value = relativePos });
                EntityManager.AddComponentData(entity, new Rotation { Value = relativeRotation });
                EntityManager.AddSharedComponentData(entity, new ZoneComponent { Zone = zone });
                
                EntityManager.AddComponent<HasChildrenComponent>(entity);
                EntityManager.AddBuffer<ChildEntityGroup>(entity);
                EntityManager.AddBuffer<QueuedProduction>(entity);
                

                ecb.RemoveComponent<ExteriorModuleInitComponent>(entity);
                
                EventBus.Dispatch(BuildingEvents.BUILD_EXTERIOR_MODULE, configComponent.Value);
            }).Run();
            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
