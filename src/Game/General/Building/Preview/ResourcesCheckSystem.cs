/*
 * Flags building previews that stand on resources which block construction. Each update, for every
 * entity tagged BuildingPreviewComponent, the system reads the occupied and entry tile rectangles
 * from the two tile systems it runs after. It queries the current zone's resource quad tree with
 * both rectangles into one shared list. It then adds BlockedByResourcesComponent when a qualifying
 * resource is found, or removes it otherwise.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.General.Building;
using Oblelin.Game.ResourceNodes;
using Game.General.Scripts.Building.Preview;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Game.General.Building.Preview
{
    [UpdateAfter( typeof( CalculateEntryTilesSystem ) )]
    [UpdateAfter( typeof( CalculateOccupiedTilesSystem ) )]
    [UpdateInGroup( typeof( CurrentZoneSystemGroup ) )]
    public partial class ResourcesCheckSystem : SystemBase
    {
        /// <summary>
        /// Scratch list reused by every preview for its query results; it holds data only during
        /// one preview's pass through the lambda.
        /// </summary>
        private List< Entity > m_resourcesEntities = new();
        private ResourceSystem m_resourceSystem;
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Both systems are fetched once here and used on every update; the group's ZoneId
            // picks which zone's resources are queried.
            m_resourceSystem = World.GetOrCreateSystem< ResourceSystem >();
            m_zoneProvider = World.GetOrCreateSystem< CurrentZoneSystemGroup >();
        }

        protected override void OnUpdate()
        {
            // Structural changes are enabled, and the loop runs on the main thread with Run,
            // because the body adds and removes components through EntityManager.
            Entities
                .WithAll< BuildingPreviewComponent >()
                .WithStructuralChanges()
                .ForEach( ( Entity entity, in CalculatedOccupiedTilesComponent calculatedOccupiedTilesComponent,
                    in CalculatedEntryTilesComponent calculatedEntryTilesComponent ) =>
                {
                    QuadTree< Entity > resources = m_resourceSystem.GetResources( m_zoneProvider.ZoneId );
                    RectInt occupiedRect = calculatedOccupiedTilesComponent.Value;
                    RectInt enteredRect = calculatedEntryTilesComponent.Value;
                    resources.QueryData( occupiedRect.min.ToFloat2(), occupiedRect.max.ToFloat2(), m_resourcesEntities );
                    // Querying the entry rectangle too means a resource on the entry tiles blocks
                    // the preview, as well as one on the occupied tiles.
                    resources.QueryData( enteredRect.min.ToFloat2(), enteredRect.max.ToFloat2(), m_resourcesEntities );
                    bool isBlocking = false;

                    foreach ( Entity resourcesEntity in m_resourcesEntities )
                    {
                        // A resource blocks only if it still exists, carries
                        // ResourceBlockBuildingsComponent, and has neither StumpStageComponent nor
                        // ResourceNodeBlockedComponent; the first such resource ends the scan.
                        if ( EntityManager.Exists( resourcesEntity ) )
                        {
                            if ( EntityManager.HasComponent< ResourceBlockBuildingsComponent >( resourcesEntity ) )
                            {
                                if ( !EntityManager.HasComponent< StumpStageComponent >( resourcesEntity ) )
                                {
                                    if ( !EntityManager.HasComponent< ResourceNodeBlockedComponent >( resourcesEntity ) )
                                    {
                                        EntityManager.AddComponent< BlockedByResourcesComponent >( entity );
                                        isBlocking = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // With no blocker found, the tag is removed, so a preview moved off a resource
                    // loses its blocked state on the next update.
                    if ( !isBlocking )
                    {
                        EntityManager.RemoveComponent< BlockedByResourcesComponent >( entity );
                    }

                    // Clearing here keeps one preview's hits out of the next preview's check.
                    m_resourcesEntities.Clear();
                } ).Run();
        }
    }
}
