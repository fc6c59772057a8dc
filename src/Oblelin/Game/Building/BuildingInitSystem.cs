/*
 * Finishes setting up building entities in the current zone, in two passes on each update. The
 * first pass turns CreatedZoneObjectComponent into BuildingInitComponent and
 * BuildingPlacementInitComponent, both holding the same position and rotation. The second pass
 * handles entities that have both BuildingInitComponent and BuildingPlacedComponent: it tags them
 * with the zone and BuildingInitializedComponent and raises BuildingEvents.ON_CONSTRUCTED.
 * GetBuildingNumByConfig counts the buildings that share a config.
 */
using Oblelin.Engine.Database;
using Oblelin.Game;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Localization.Zone;
using Engine.GeneralECS.Runtime.Common;
using Game.General.Building;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Building
{
    /// <summary>
    /// this system is responsible to complete init stage.
    /// it gets init request from zone and add everything that building needs:
    /// - Building&PlacementBuildingComponents
    /// - add building to ZoneComponent
    /// - adds BuildingInitializedComponent tag
    /// - finally removes BuildingInitComponent
    /// </summary>
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class BuildingInitSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Read each time the second pass runs, so a building is tagged with whatever zone the
        /// group reports at that moment.
        /// </summary>
        private CurrentZoneSystemGroup m_zoneProvider;

        private EntityQuery m_buildingsQuery;
        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetExistingSystem<CurrentZoneSystemGroup>();
            // Matches every entity with BuildingComponent and ConfigComponent, with no zone
            // filter; GetBuildingNumByConfig narrows it by config.
            m_buildingsQuery = GetEntityQuery( ComponentType.ReadOnly<BuildingComponent>(), ComponentType.ReadOnly<ConfigComponent>());
        }

        public int GetBuildingNumByConfig(EntityConfig config)
        {
            // The filter stays on the query after the call, and each call overwrites it, so the
            // count covers only the config passed in.
            m_buildingsQuery.SetSharedComponentFilter(new ConfigComponent
            {
                Value = config
            });
            return m_buildingsQuery.CalculateEntityCount();
        }

        protected override void OnUpdate()
        {
            // Both passes add and remove components while iterating, which is why they use
            // WithStructuralChanges and Run on the main thread.
            Entities
            .WithAll<BuildingComponent>()
            .ForEach((Entity entity, in CreatedZoneObjectComponent createdZoneObjectComponent) =>
            {
                EntityManager.AddComponentData(entity, new BuildingInitComponent
                {
                    Position = createdZoneObjectComponent.Position,
                    Rotation = createdZoneObjectComponent.Rotation
                });
                EntityManager.AddComponentData(entity, new BuildingPlacementInitComponent
                {
                    Position = createdZoneObjectComponent.Position,
                    Rotation = createdZoneObjectComponent.Rotation
                });

                // Removing the marker keeps this pass from picking up the same entity again on the
                // next update.
                EntityManager.RemoveComponent<CreatedZoneObjectComponent>(entity);
            })
            .WithStructuralChanges()
            .Run();

            Entities
            .ForEach((Entity entity, ref ObjectSizeComponent objectSizeComponent,
            in ConfigComponent configComponent, in BuildingInitComponent buildingEntityInitComponent,
            in BuildingPlacedComponent buildingPlacedComponent
            ) =>
            {
                var zoneId = m_zoneProvider.ZoneId;
                var config = EntityManagerHelper.GetConfig<BuildingConfig>(EntityManager, configComponent);

                EntityManager.AddSharedComponentData(entity, new ZoneComponent()
                {
                    Zone = zoneId
                });

                EntityManager.AddComponent<global::Game.General.Building.BuildingInitializedComponent>(entity);

                // Position and rotation come from BuildingPlacedComponent, not from the init
                // component that the first pass filled in.
                var constructData = new BuildingConstructData
                {
                    Position = buildingPlacedComponent.Position,
                    Rotation = buildingPlacedComponent.Rotation,
                    BuildingConfig = config,
                    BuildingEntity = entity,
                    InitSource = buildingEntityInitComponent.InitSource,
                };

                EventBus.Dispatch(BuildingEvents.ON_CONSTRUCTED, constructData);
                
                // Both are removed only after the dispatch, so the entity still has them while the
                // event goes out; removing BuildingInitComponent also stops this pass from
                // matching the entity again.
                EntityManager.RemoveComponent<BuildingInitComponent>(entity);
                EntityManager.RemoveComponent<BuildingPlacedComponent>(entity);
            })
            .WithStructuralChanges()
            .Run();
        }
    }
}
