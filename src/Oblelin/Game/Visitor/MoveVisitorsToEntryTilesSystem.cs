/*
 * Places visitors and employees at building entrances when a zone is about to spawn its entities.
 * The work happens in an event callback rather than in OnUpdate. The listener is registered in
 * OnCreate and removed in OnDestroy. For the spawning zone, each matching character is moved to
 * the centre of a randomly picked entry-tiles rectangle, raised to the map's foundation height.
 * Candidate rectangles come from every entity with EntryTilesComponent; that query has no zone
 * filter.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Zone = Oblelin.Engine.ZoneManagement.Zone;

namespace Oblelin.Game.Visitor
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class MoveVisitorsToEntryTilesSystem : SystemBase
    {
        /// <summary>
        /// Holds every entity with EntryTilesComponent; its rectangles are the possible
        /// destinations.
        /// </summary>
        private EntityQuery m_entryTiles;
        /// <summary>
        /// Characters to move, narrowed to one zone at a time by a shared-component filter in
        /// OnBeforeSpawnEntities.
        /// </summary>
        private EntityQuery m_visitors;
        /// <summary>
        /// Source of MapSettings, which supplies the foundation height used as the Y coordinate.
        /// </summary>
        private CurrentZoneSystemGroup m_group;

        protected override void OnCreate()
        {
            base.OnCreate();
            // The callback runs on each ON_BEFORE_SPAWN_ENTITIES event, so it must be unregistered
            // in OnDestroy to stop calls into a destroyed system.
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_SPAWN_ENTITIES, OnBeforeSpawnEntities);

            m_entryTiles = EntityManager.CreateEntityQuery(ComponentType.ReadOnly<EntryTilesComponent>());

            // Matches entities with either tag and both Translation and ZoneComponent, and skips
            // any entity that carries DoNotMoveToEntryTilesComponent.
            m_visitors = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                Any = new ComponentType[]
                {
                    ComponentType.ReadOnly<VisitorTagComponent>(),
                    ComponentType.ReadOnly<EmployeeTagComponent>()
                },
                All = new ComponentType[]
                {
                    ComponentType.ReadWrite<Translation>(),
                    ComponentType.ReadOnly<ZoneComponent>()
                },
                None = new ComponentType[]
                {
                    ComponentType.ReadOnly<DoNotMoveToEntryTilesComponent>(),
                }
            });

            m_group = World.GetExistingSystem<CurrentZoneSystemGroup>();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_SPAWN_ENTITIES, OnBeforeSpawnEntities);
        }

        private void OnBeforeSpawnEntities(Zone zone)
        {
            // Each call replaces the filter, so only characters whose ZoneComponent.Zone equals
            // this zone's Id are returned.
            m_visitors.SetSharedComponentFilter(new ZoneComponent {Zone = zone.Id});

            // Both TempJob arrays are disposed on the early-return path and at the end.
            var visitors = m_visitors.ToEntityArray(Allocator.TempJob);
            var entryTiles = m_entryTiles.ToComponentDataArray<EntryTilesComponent>(Allocator.TempJob);

            float foundationHeight = m_group.MapSettings.FoundationHeight;
            
            // With no tiles, Random.Range(0, 0) would return 0 and indexing the empty array would
            // throw, so the method logs and stops. If there are no visitors either, the empty loop
            // simply does nothing.
            if (entryTiles.Length == 0 && visitors.Length > 0)
            {
                Debug.LogError("[VISITORS] Could not teleport visitors to entry tiles");
                entryTiles.Dispose();
                visitors.Dispose();
                return;
            }

            for (int i = 0; i < visitors.Length; i++)
            {
                // The integer overload excludes the upper bound, so with 3 tiles the index is 0, 1
                // or 2.
                int randomEntryTileIndex = UnityEngine.Random.Range(0, entryTiles.Length);
                EntryTilesComponent entryTileComponent = entryTiles[randomEntryTileIndex];
                
                Vector2 entryRectCenter = entryTileComponent.EntryRect.center;
                // The rectangle's 2D x and y become world X and Z. For example, centre (4.5, 7)
                // with height 0.2 gives (4.5, 0.2, 7).
                float3 center = new float3(entryRectCenter.x, foundationHeight, entryRectCenter.y);
                
                Entity visitor = visitors[i];
                // Setting component data is not a structural change, so the copied arrays stay
                // valid throughout the loop.
                EntityManager.SetComponentData(visitor, new Translation { Value = center });
            }
            
            visitors.Dispose();
            entryTiles.Dispose();
        }

        protected override void OnUpdate()
        {
            
        }
    }
}
