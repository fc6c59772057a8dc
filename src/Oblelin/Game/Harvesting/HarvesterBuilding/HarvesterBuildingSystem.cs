/*
 * Once per day change, before the next day starts, this system makes staffed harvester buildings
 * mark nearby lodestone nodes for harvesting. OnCreate subscribes OnBeforeNextDay to
 * PhaseEvents.BEFORE_NEXT_DAY, and OnDestroy removes that listener. On each event the handler
 * visits every entity that has a HarvesterBuildingComponent and a Translation. For each building
 * with staff assigned, FindImpactedResourceNodes searches the ResourceSystem quad tree of the
 * building's zone within the building's radius. It keeps the nodes that are harvestable and carry
 * a LodestoneComponent, and OnBuildingHarvestInteraction adds a HarvestInteractionComponent to
 * each of them.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Events;
using Oblelin.Game.Damages.Battle;
using Oblelin.Game.Damages.Battle.Data;
using Oblelin.Game.Harvesting;
using Oblelin.Game.Phase;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Visitor;
using Game.Harvesting.Scripts;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.Harvesting.HarvesterBuilding
{
    public class HarvesterBuildingSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Set in OnCreate. It supplies the per-zone quad tree of resource nodes that
        /// FindImpactedResourceNodes searches.
        /// </summary>
        private ResourceSystem m_resourceSystem;
        /// <summary>
        /// Matches every harvester building that has a position. The building's Translation becomes
        /// the centre of the search circle.
        /// </summary>
        private EntityQuery m_harvesterBuildingQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_resourceSystem = World.GetOrCreateSystem<ResourceSystem>();

            m_harvesterBuildingQuery = EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<HarvesterBuildingComponent>(),
                ComponentType.ReadOnly<Translation>()
            );

            EventBus.AddListener(PhaseEvents.BEFORE_NEXT_DAY, OnBeforeNextDay);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventBus.RemoveListener(PhaseEvents.BEFORE_NEXT_DAY, OnBeforeNextDay);
        }

        private void OnBeforeNextDay()
        {
            // A TempJob allocation, so it is disposed once the loop over buildings ends.
            var NativeBuildings = m_harvesterBuildingQuery.ToEntityArray(Allocator.TempJob);

            for (int i = 0; i < NativeBuildings.Length; ++i)
            {
                var entity = NativeBuildings[i];
                // Buildings with no staff assigned are skipped, so only staffed buildings harvest.
                var hasStaff = VisitorHelper.HasStaffAssigned(entity);
                if (hasStaff)
                {
                    var harvesterBuilding = EntityManager.GetComponentData<HarvesterBuildingComponent>(entity);
                    var translation = EntityManager.GetComponentData<Translation>(entity);

                    // The search circle is centred on the building's position, and its radius
                    // comes from the building's own component.
                    OnBuildingHarvestInteraction(new BuildingHarvestInteractionData()
                    {
                        InteractionCenter = translation.Value,
                        InteractionRadius = harvesterBuilding.Radius,
                        ParentEntity = entity
                    });
                }
            }

            NativeBuildings.Dispose();
        }

        private void OnBuildingHarvestInteraction(BuildingHarvestInteractionData data)
        {
            // Returns before a command buffer is created when no lodestone node lies in range.
            if (!FindImpactedResourceNodes(in data, out var impactedNodes))
                return;

            // The additions are recorded and then played back on EntityManager straight away, so
            // every found node carries the tag when this method returns.
            EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.TempJob);
            
            for (int i = 0; i < impactedNodes.Count; i++)
            {
                var node = impactedNodes[i];
                ecb.AddComponent<HarvestInteractionComponent>(node);

            }

            ecb.Playback(EntityManager);
            ecb.Dispose();

        }

        /// <summary>
        /// Returns true only when at least one node qualifies. The out list is always a new list
        /// and is never null, even when it is empty.
        /// </summary>
        private bool FindImpactedResourceNodes(in BuildingHarvestInteractionData data, out List<Entity> nodes)
        {
            nodes = new List<Entity>();
            // The zone is read from the building's shared ZoneComponent, so a building only
            // reaches nodes in its own zone's quad tree.
            var zoneId = EntityManager.GetSharedComponentData<ZoneComponent>(data.ParentEntity).Zone;
            var center = data.InteractionCenter;

            var quadTree = m_resourceSystem.GetResources(zoneId);
            List<Entity> entities = new List<Entity>();
            // QueryData fills entities with the nodes inside the circle. Each one is then checked
            // by the two filters below.
            quadTree.QueryData(center, data.InteractionRadius, entities);

            for (int i = 0; i < entities.Count; i++)
            {
                var node = entities[i];
                if (HarvesterHelper.IsHarvestable(EntityManager, node))
                {
                    if (EntityManager.HasComponent<LodestoneComponent>(node))
                    {
                        nodes.Add(node);
                    }
                }
            }

            return nodes.Count > 0;
        }

        /// <summary>
        /// Nothing here runs per frame. All harvest tagging comes from the day-change listener.
        /// </summary>
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            // do nothing
        }
    }
}
