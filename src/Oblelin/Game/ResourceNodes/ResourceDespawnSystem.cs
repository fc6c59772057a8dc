/*
 * Removes or regresses resource node entities that are marked with ResourceDespawnComponent. The
 * DESTROY_RESOURCES event marks each unmarked node whose config id is in the given list. Each
 * update then handles the marked nodes: stump-capable configs become a regrowing stump,
 * iterative-harvest nodes step back one grow stage while one exists, and the rest are removed from
 * ResourceSystem and destroyed. Structural changes go through an end-of-simulation command buffer,
 * so they apply after this update.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Engine.GeneralECS.Runtime.Common;
using Game.Harvesting.Scripts;
using Unity.Collections;
using Unity.Entities;
using ConfigId = Oblelin.Engine.Database.ConfigId;

namespace Oblelin.Game.ResourceNodes
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class ResourceDespawnSystem : MainThreadSystemBase
    {
        private EntityQuery m_resourceNodeEntityQuery;
        private ResourceSystem m_resourceSystem;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener<List<ConfigId>>(ResourceNodeEvents.DESTROY_RESOURCES, DestroyResources);
            // The system runs only while some node carries ResourceDespawnComponent. The separate
            // query excludes that component so already-marked nodes are not marked again.
            RequireForUpdate(EntityManager.CreateEntityQuery(new EntityQueryDesc()
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<ResourceNodeComponent>(),
                    ComponentType.ReadOnly<ResourceDespawnComponent>()
                }
            }));
            m_resourceNodeEntityQuery = EntityManager.CreateEntityQuery(ComponentType.ReadOnly<ResourceNodeComponent>(), 
                ComponentType.Exclude<ResourceDespawnComponent>());
            m_resourceSystem = World.GetOrCreateSystem<ResourceSystem>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<List<ConfigId>>(ResourceNodeEvents.DESTROY_RESOURCES, DestroyResources);
        }

        private void DestroyResources(List<ConfigId> configIds)
        {
            // Takes a snapshot of the unmarked nodes, then marks those whose config id appears in
            // the list. List.Contains is a linear scan for each node.
            var entities = m_resourceNodeEntityQuery.ToEntityArray(Allocator.TempJob);
            foreach (var entity in entities)
            {
                var config = EntityManager.GetConfig<ResourceNodeConfig>(entity);
                if (configIds.Contains(config.Id))
                    EntityManager.AddComponent<ResourceDespawnComponent>(entity);
            }
            entities.Dispose();
        }
        
        private void DespawnResource(EntityCommandBuffer ecb, Entity entity, ResourceNodeConfig config)
        {
            // With a stump stage the entity survives. The despawn mark and grow stage are swapped
            // for a stump that regrows over StumpStageDuration, and the entity stops being
            // harvestable.
            if (config.HasStumpStage)
            {
                ecb.RemoveComponent<ResourceDespawnComponent>(entity);
                ecb.RemoveComponent<GrowStageComponent>(entity);
                ecb.AddComponent<StumpStageComponent>(entity);
                ecb.AddComponent(entity, new ResourceGrowingComponent
                {
                    TimeToGrow = config.StumpStageDuration
                });
                ecb.RemoveComponent<HarvestableComponent>(entity);
            }
            else
            {
                // This is read directly rather than through the buffer. The zone entry in
                // ResourceSystem is removed at once, while the entity itself is destroyed only
                // when the buffer plays back.
                var zoneComponent = EntityManager.GetSharedComponentData<ZoneComponent>(entity);
                m_resourceSystem.RemoveResource(zoneComponent.Zone, entity);
                ecb.DestroyEntity(entity);
            }
        }

        protected override void OnUpdate()
        {
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            
            Entities
                .WithoutBurst()
                .WithAll<ResourceNodeComponent>()
                .WithNone<HarvestSkipStageComponent>()
                .ForEach((Entity entity, UnityInstanceComponent instanceComponent, in ResourceDespawnComponent despawnComponent, 
                    in ConfigComponent configComponent, in GrowStageComponent stageComponent) =>
                {
                    ResourceNodeConfig config = EntityManager.GetConfig<ResourceNodeConfig>(configComponent);
                    
                    // ToStump nodes and non-iterative configs skip stage regression and go
                    // straight to DespawnResource.
                    if (despawnComponent.ToStump)
                    {
                        DespawnResource(ecb, entity, config);
                        return;
                    }
                    
                    if (!config.IsIterativeHarvesting)
                    {
                        DespawnResource(ecb, entity, config);
                        return;
                    }
                    
                    // Example: an iterative node at stage 2 moves back to stage 1 if the config
                    // has that stage, and stays alive. Once HasGrowStage fails for the previous
                    // stage, the node despawns.
                    var prevStage = stageComponent.Stage - 1; 
                    if (config.HasGrowStage(prevStage))
                    {
                        config.ApplyGrowStage(ecb, entity, prevStage);
                        ecb.RemoveComponent<ResourceDespawnComponent>(entity);
                    }
                    else
                    {
                        DespawnResource(ecb, entity, config);
                    }
                }).Run();

            // Nodes with HarvestSkipStageComponent are left out of the first pass and always
            // despawn here without stage regression.
            Entities
                .WithoutBurst()
                .WithAll<ResourceNodeComponent, ResourceDespawnComponent, HarvestSkipStageComponent>()
                .ForEach((Entity entity, UnityInstanceComponent instanceComponent,
                    in ConfigComponent configComponent, in GrowStageComponent stageComponent) =>
                {
                    ResourceNodeConfig config = EntityManager.GetConfig<ResourceNodeConfig>(configComponent);
                    DespawnResource(ecb, entity, config);
                }).Run();
            
            // Registers this system's dependency with the buffer system so that playback waits for
            // it.
            m_endSimulationEcbSystem.AddJobHandleForProducer(Dependency);
        }
    }
}
