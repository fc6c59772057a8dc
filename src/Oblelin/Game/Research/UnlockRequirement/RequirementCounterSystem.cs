/*
 * Unlocks entities whose requirement counter has reached zero. GetQuery selects locked entities
 * that carry RequirementCounterComponent and ConfigComponent, visiting only chunks where the
 * counter was written since the last run. For each entity, LambdaJob0_Execute swaps the locked
 * marker for the unlocked one. For research entities it also raises the unlock and state-change
 * events with the research config. The nested job struct runs this body per entity with structural
 * changes allowed, because the body adds and removes components. Removing EntityLockedComponent
 * takes the entity out of the query, so each entity unlocks once.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Unity.Entities;
using Unity.Profiling;
using Engine.GeneralECS.Runtime.Common;
using Unity.Burst;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public partial class RequirementCounterSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Builds the query and the profiler marker once, when the system is created. Both are then
        /// reused on every update.
        /// </summary>
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            this.__query_883086095_0 = GetQuery(this);
            m_ProfilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
        }

        /// <summary>
        /// Query from GetQuery, held for the system's lifetime.
        /// </summary>
        private EntityQuery __query_883086095_0;
        /// <summary>
        /// Labels the per-entity pass in profiler captures.
        /// </summary>
        private ProfilerMarker m_ProfilerMarker;
        
        /// <summary>
        /// Per-entity body. It reads the counter and the config but does not write either.
        /// </summary>
        private void LambdaJob0_Execute(Entity entity, in RequirementCounterComponent requirementCounter, in ConfigComponent configComponent)
        {
            // Any positive count means requirements remain. Zero or a negative count proceeds to
            // unlock.
            if (requirementCounter.Value > 0)
            {
                return;
            }

            // Removing the locked marker first takes the entity out of the query, so later runs
            // skip it.
            this.EntityManager.RemoveComponent<EntityLockedComponent>(entity);
            this.EntityManager.AddComponent<EntityUnlockedComponent>(entity);

            // Only research entities raise events. Other unlocked entities only change components.
            if (this.EntityManager.HasComponent<ResearchComponent>(entity))
            {
                // Resolves the research config through the entity's shared ConfigComponent.
                var config = this.EntityManager.GetConfig<ResearchConfig>(configComponent);
                // ON_RESEARCH_UNLOCKED is raised before ON_RESEARCH_STATE_CHANGED, and both carry
                // the same config.
                EventBus.Dispatch(ResearchEvents.ON_RESEARCH_UNLOCKED, config);
                EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, config);
            }
        }
      
        /// <summary>
        /// Static, so any system can build the same query against itself.
        /// </summary>
        public static EntityQuery GetQuery(ComponentSystemBase componentSystem)
        {
            var query = componentSystem.GetEntityQuery(
                new EntityQueryDesc { 
                    All = new ComponentType[] {
                        ComponentType.ReadOnly<EntityLockedComponent>(), 
                        ComponentType.ReadOnly<RequirementCounterComponent>(), 
                        ComponentType.ReadOnly<ConfigComponent>()
                    } 
                });
            // The change filter works per chunk: every entity in a chunk whose counter was opened
            // for writing is checked again. This is harmless because the > 0 test returns early
            // for entities still waiting.
            query.SetChangedVersionFilter(ComponentType.ReadWrite<RequirementCounterComponent>());
            
            return query;        
        }
        
        [DOTSCompilerGenerated]
        private partial struct LambdaJob0Job
        {
            /// <summary>
            /// The system whose LambdaJob0_Execute runs for each entity. It must be set through
            /// ScheduleTimeInitialize before any entity is processed.
            /// </summary>
            public RequirementCounterSystem hostInstance;
            private LambdaParameterValueProviders _lambdaParameterValueProviders;
            /// <summary>
            /// Raw pointer to the per-run providers. The attribute allows a pointer field inside
            /// the job struct.
            /// </summary>
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            private unsafe LambdaParameterValueProviders.Runtimes* _runtimes;
            /// <summary>
            /// Forwards to the host system's body. The ref parameters are marked In and are passed
            /// on as in.
            /// </summary>
            public void OriginalLambdaBody(Unity.Entities.Entity entity, [global::System.Runtime.InteropServices.In] ref global::Oblelin.Game.Research.UnlockRequirement.RequirementCounterComponent requirementCounter, [global::System.Runtime.InteropServices.In] ref global::Engine.GeneralECS.Runtime.Common.ConfigComponent configComponent)
            {
                hostInstance.LambdaJob0_Execute(entity, in requirementCounter, in configComponent);
            }
            
            /// <summary>
            /// Static delegate to PerformLambda, called once for each matching entity.
            /// </summary>
            public static unsafe Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;

            /// <summary>
            /// Casts the raw pointers back to the per-run providers and to this job. It then
            /// fetches the entity, counter and config for that one entity and runs the body, so
            /// values are read fresh per entity while the body makes structural changes.
            /// </summary>
            public static unsafe void PerformLambda(void* jobStructPtr, void* runtimesPtr, Unity.Entities.Entity entity)
            {
                ref var runtimes = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                var runtime_entity_0 = runtimes.runtime_entity.For(entity);
                global::Oblelin.Game.Research.UnlockRequirement.RequirementCounterComponent __0_orig_copy_0;
                // The out argument also receives a copy of the counter as read.
                var runtime_requirementCounter_0 = runtimes.runtime_requirementCounter.For(entity, out __0_orig_copy_0);
                var runtime_configComponent_0 = runtimes.runtime_configComponent.For(entity);
                global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<LambdaJob0Job>(jobStructPtr).OriginalLambdaBody(runtime_entity_0, ref runtime_requirementCounter_0, ref runtime_configComponent_0);
            }
            
            /// <summary>
            /// Binds the job to its system before the run.
            /// </summary>
            public void ScheduleTimeInitialize(RequirementCounterSystem componentSystem)
            {
                hostInstance = componentSystem;
            }
            
            /// <summary>
            /// Holds one value provider per body parameter: entity, counter and config.
            /// </summary>
            private struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnlyAttribute]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                [global::Unity.Collections.ReadOnlyAttribute]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<global::Oblelin.Game.Research.UnlockRequirement.RequirementCounterComponent> forParameter_requirementCounter;
                /// <summary>
                /// The config is a shared component, so it uses the shared-component provider.
                /// </summary>
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_ISharedComponentData<global::Engine.GeneralECS.Runtime.Common.ConfigComponent> forParameter_configComponent;
                
                /// <summary>
                /// Passes true for the entity and counter providers, which are marked ReadOnly, and
                /// false for the shared config provider.
                /// </summary>
                public void ScheduleTimeInitialize(RequirementCounterSystem componentSystem)
                {
                    forParameter_entity. ScheduleTimeInitialize(componentSystem, true);
                    forParameter_requirementCounter. ScheduleTimeInitialize(componentSystem, true);
                    forParameter_configComponent. ScheduleTimeInitialize(componentSystem, false);
                }
                
                /// <summary>
                /// Prepares every provider against the system and query for a run that allows
                /// structural changes. It starts from a default Runtimes so no earlier state
                /// carries over.
                /// </summary>
                public Runtimes PrepareToExecuteWithStructuralChanges(Unity.Entities.ComponentSystemBase p0, Unity.Entities.EntityQuery p1)
                {
                    Runtimes returnValue;
                    returnValue = default;
                    returnValue._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    returnValue.runtime_entity = forParameter_entity. PrepareToExecuteWithStructuralChanges(p0, p1);
                    returnValue.runtime_requirementCounter = forParameter_requirementCounter. PrepareToExecuteWithStructuralChanges(p0, p1);
                    returnValue.runtime_configComponent = forParameter_configComponent. PrepareToExecuteWithStructuralChanges(p0, p1);
                    return returnValue;
                }
                
                /// <summary>
                /// Per-run state that PerformLambda reaches through runtimesPtr.
                /// </summary>
                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<global::Oblelin.Game.Research.UnlockRequirement.RequirementCounterComponent>.StructuralChangeRuntime runtime_requirementCounter;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_ISharedComponentData<global::Engine.GeneralECS.Runtime.Common.ConfigComponent>.StructuralChangeRuntime runtime_configComponent;
                }
            }
        }
    }
}
