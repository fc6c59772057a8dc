/*
 * Clears resource nodes out of areas covered by a foundation change request. For each request
 * whose type is not None, the job steps across the request rectangle in grid-size increments. At
 * each cell that FoundationBuildHelper.CanBuild accepts, it queries a quad tree over the rectangle
 * and queues a blocked marker and a despawn to stump on every hit. The system runs after
 * FoundationChangeRequestSystem in the current-zone group. Query results pass through the shared
 * m_queryEntities list, which the job fills and RemoveResources then reads.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using UnityEngine;
using CodeGeneratedJobForEach = Unity.Entities.CodeGeneratedJobForEach;

namespace Oblelin.Game.ResourceNodes
{
    //Resource has to be deactivated/removed/relocated from deactivated tiles, otherwise player is stuck
    [UpdateAfter(typeof(FoundationChangeRequestSystem))]
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public partial class ResourceNodeDeactivatingSystem : MainThreadSystemBase
    {
        CurrentZoneSystemGroup m_zoneProvider;
        ResourceSystem m_resourceSystem;
        
        protected override void OnCreate()
        {
            base.OnCreate();

            // The zone group gives the job the current zone entity, whose MapTerrainData buffer
            // supplies the map data that CanBuild checks.
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            m_resourceSystem = World.GetOrCreateSystem<ResourceSystem>();

            // The system updates only while at least one ResourceNodeComponent exists, even if
            // change requests are pending.
            RequireForUpdate(GetEntityQuery(
                ComponentType.ReadOnly<ResourceNodeComponent>()
            ));
        }

        /// <summary>
        /// Holds the values the per-entity lambda captures: terrain buffer lookup, the system
        /// itself, map settings, quad tree and command buffer. These are copied into and out of
        /// LambdaJob.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct LambdaDisplayClass
        {
            public BufferFromEntity<MapTerrainData> mapTerrainDatas;

            public ResourceNodeDeactivatingSystem __this;

            public MapSettingsComponent mapSettings;

            public QuadTree<Entity> tree;

            public EntityCommandBuffer ecb;
        }
        
        [DOTSCompilerGenerated]
        private unsafe partial struct LambdaJob : IJobChunk
        {
            /// <summary>
            /// These mirror the display class. ReadFromDisplayClass fills them before the body
            /// runs, and WriteToDisplayClass copies them back.
            /// </summary>
            public BufferFromEntity<MapTerrainData> mapTerrainDatas;

            public ResourceNodeDeactivatingSystem __this;

            public MapSettingsComponent mapSettings;

            public QuadTree<Entity> tree;

            public EntityCommandBuffer ecb;

            private ResourceNodeDeactivatingSystem.LambdaJob.LambdaParameterValueProviders _lambdaParameterValueProviders;

            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            private unsafe ResourceNodeDeactivatingSystem.LambdaJob.LambdaParameterValueProviders.Runtimes* _runtimes;

            /// <summary>
            /// Delegate for running the chunk job directly on the main thread. OnCreateForCompiler
            /// assigns it to RunWithoutJobSystem.
            /// </summary>
            internal static InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldNoBurst;

            internal void OriginalLambdaBody(Entity entity, in FoundationChangeRequestComponent changeRequestComponent)
            {
                // Requests of type None are skipped and clear no resources.
                if (changeRequestComponent.FoundationType == FoundationType.None)
                {
                    return;
                }
            
                RectInt b = changeRequestComponent.Rect;
            
                // The terrain buffer comes from the current zone entity, not from the requesting
                // entity.
                DynamicBuffer<MapTerrainData> mapDataBuffer = mapTerrainDatas[__this.m_zoneProvider.CurrentZoneEntity];
            
                // Steps by grid size. A 4x2 rectangle with GridSize (2,2) checks offsets (0,0) and
                // (2,0).
                for (int x = 0; x < b.width; x += mapSettings.GridSize.x)
                {
                    for (int z = 0; z < b.height; z += mapSettings.GridSize.y)
                    {
                        int2 position = new int2(b.x + x, b.y + z);
                        
                        // For each cell that CanBuild accepts, the quad tree is queried over the
                        // whole request rectangle from b.min to b.max, not only that cell.
                        if (FoundationBuildHelper.CanBuild(mapSettings,
                                position,
                                mapDataBuffer,
                                in changeRequestComponent,
                                false))
                        {
                            // The list is shared with RemoveResources, so it is cleared before
                            // each query and read right after it.
                            __this.m_queryEntities.Clear();
                            tree.QueryData(b.min.ToFloat2(), b.max.ToFloat2(),
                                __this.m_queryEntities);
                        
                            __this.RemoveResources(ecb);
                        }
                    }
                }
            }

            public void ReadFromDisplayClass(ref ResourceNodeDeactivatingSystem.LambdaDisplayClass displayClass)
            {
                mapTerrainDatas = displayClass.mapTerrainDatas;
                __this = displayClass.__this;
                mapSettings = displayClass.mapSettings;
                tree = displayClass.tree;
                ecb = displayClass.ecb;
            }

            public void WriteToDisplayClass(ref ResourceNodeDeactivatingSystem.LambdaDisplayClass displayClass)
            {
                displayClass.mapTerrainDatas = mapTerrainDatas;
                displayClass.__this = __this;
                displayClass.mapSettings = mapSettings;
                displayClass.tree = tree;
                displayClass.ecb = ecb;
            }

            /// <summary>
            /// Runs the lambda body once for each entity in the chunk, taking the entity and its
            /// change request by index from the prepared runtimes.
            /// </summary>
            private void IterateEntities(ref ArchetypeChunk chunk, ref ResourceNodeDeactivatingSystem.LambdaJob.LambdaParameterValueProviders.Runtimes runtimes)
            {
                int count = chunk.Count;
                for (int entityIndex = 0; entityIndex < count; entityIndex++)
                {
                    this.OriginalLambdaBody(runtimes.runtime_entity.For(entityIndex), in runtimes.runtime_changeRequestComponent.For(entityIndex));
                }
            }

            /// <summary>
            /// Must run before the job executes. It binds the parameter providers to this system
            /// and copies the captured values in from the display class.
            /// </summary>
            public void ScheduleTimeInitialize(ResourceNodeDeactivatingSystem componentSystem, ref ResourceNodeDeactivatingSystem.LambdaDisplayClass displayClass)
            {
                this._lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
                this.ReadFromDisplayClass(ref displayClass);
            }

            private struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnlyAttribute]
                private global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;

                [global::Unity.Collections.ReadOnlyAttribute]
                private global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<FoundationChangeRequestComponent> forParameter_changeRequestComponent;

                public void ScheduleTimeInitialize(ResourceNodeDeactivatingSystem componentSystem)
                {
                    // Both providers are bound read-only, matching the ReadOnly fields and the in
                    // parameter of the lambda body.
                    this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    this.forParameter_changeRequestComponent.ScheduleTimeInitialize(componentSystem, true);
                }

                /// <summary>
                /// Resolves both providers against one chunk so that IterateEntities can index
                /// entities and components by position.
                /// </summary>
                public ResourceNodeDeactivatingSystem.LambdaJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteOnEntitiesInMethod(ref ArchetypeChunk p0, int p1, int p2)
                {
                    ResourceNodeDeactivatingSystem.LambdaJob.LambdaParameterValueProviders.Runtimes result;
                    result.runtime_entity = this.forParameter_entity.PrepareToExecuteOnEntitiesIn(ref p0);
                    result.runtime_changeRequestComponent = this.forParameter_changeRequestComponent.PrepareToExecuteOnEntitiesIn(ref p0);
                    return result;
                }

                public struct Runtimes
                {
                    public CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.Runtime runtime_entity;

                    public CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<FoundationChangeRequestComponent>.Runtime runtime_changeRequestComponent;
                }
            }
        }

        /// <summary>
        /// Scratch list on the system so the job can reach it through __this. Each quad-tree query
        /// overwrites it.
        /// </summary>
        List<Entity> m_queryEntities = new List<Entity>();

        /// <summary>
        /// Queues, on the caller's command buffer, ResourceNodeBlockedComponent plus a
        /// despawn-to-stump request for each listed entity that still exists. Nothing changes until
        /// that buffer is played back. The blocked marker is what
        /// ResourceNodeConfig.InitializeZoneEntity checks before spawning.
        /// </summary>
        void RemoveResources(EntityCommandBuffer ecb)
        {
            for (int i = 0; i < m_queryEntities.Count; i++)
            {
                var entity = m_queryEntities[i];
                
                // Skips any entity that no longer exists and carries on with the rest of the
                // list.
                if(!EntityManager.Exists(entity))
                    continue;
                
                ecb.AddComponent<ResourceNodeBlockedComponent>(entity);

                ecb.AddComponent(entity, new ResourceDespawnComponent
                {
                    ToStump = true
                });
            }
        }

        /// <summary>
        /// Builds the change-request query, binds the main-thread run delegate and creates the
        /// profiler marker for the update lambda.
        /// </summary>
        protected override unsafe void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            this.__RequiredComponents_0 = ResourceNodeDeactivatingSystem.__query_6f6fe0be_0(this);
            LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst = new InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate(LambdaJob.RunWithoutJobSystem);
            this.__profilerMarker0 = new ProfilerMarker("OnUpdate_LambdaJob0");
        }

        /// <summary>
        /// Read-only query over every entity that has FoundationChangeRequestComponent; its result
        /// is stored in __RequiredComponents_0.
        /// </summary>
        public static EntityQuery __query_6f6fe0be_0(ComponentSystemBase componentSystem)
        {
            EntityQueryDesc[] queryDesc = new EntityQueryDesc[]
            {
                new EntityQueryDesc
                {
                    All = new ComponentType[]
                    {
                        ComponentType.ReadOnly<FoundationChangeRequestComponent>()
                    }
                }
            };
            EntityQuery entityQuery = componentSystem.GetEntityQuery(queryDesc);
            return entityQuery;
        }

        private EntityQuery __RequiredComponents_0;

        private ProfilerMarker __profilerMarker0;
    }
}
