/*
 * Removes production entities that have finished, and resets per-production counters. When a
 * NextDayComponent singleton exists, each entity carrying ProductionFinishedComponent and a Parent
 * is unlinked from its parent module's ChildEntityGroup and FinishedProduction buffers and then
 * destroyed. This undoes the bookkeeping that ProductionCompleteSystem sets up when it marks a
 * production finished. A separate Burst-compiled chunk job sets ProductionCountComponent.Done to
 * zero on every entity matched by runsPerTurnQuery. Queries, profiler markers and run delegates
 * are all built once in OnCreateForCompiler. The system is ordered first in ProductionSystemGroup
 * and before GeneratedProductionSystem.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Properties;
using Unity.Transforms;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Phase;

namespace Oblelin.Game.Production
{
    /// <summary>
    /// Called when a production has been finished and it needs to be removed to make room for more productions
    /// </summary>
    [UpdateInGroup(typeof(ProductionSystemGroup), OrderFirst = true)]
    [UpdateBefore(typeof(GeneratedProductionSystem))]
    public partial class ProductionCleanupSystem : MainThreadSystemBase
    {
        protected override void OnCreate ()
        {
            base.OnCreate ();
            // Gates OnUpdate on a NextDayComponent singleton. Finished productions are removed,
            // and counters reset, only on passes where that singleton is present.
            RequireSingletonForUpdate<NextDayComponent>();
        }

        /// <summary>
        /// Unlinks a production from the module's ChildEntityGroup buffer so the module no longer
        /// lists an entity that is about to be destroyed. It performs a linear search and removes
        /// only the first match. If the entity is not listed, nothing changes, and any duplicate
        /// entries stay.
        /// </summary>
        private void RemoveFromChildren(Entity module, Entity production)
        {
            // GetBuffer requires the module to already carry a ChildEntityGroup buffer. A module
            // without one cannot be processed here.
            var childrenBuffer = EntityManager.GetBuffer<ChildEntityGroup>(module);

            for(int i = 0; i < childrenBuffer.Length; i++)
            {
                if(childrenBuffer[i].Value == production)
                {
                    // RemoveAt shifts the later elements down by one, so the loop stops right away
                    // instead of continuing on moved indices. For example, with [A, P, B] and
                    // production P at index 1, the buffer becomes [A, B].
                    childrenBuffer.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the entry that ProductionCompleteSystem appended to the module's
        /// FinishedProduction buffer. As with the children buffer, only the first matching entry is
        /// removed, and the module must already have this buffer.
        /// </summary>
        private void RemoveFromFinishedProduction(Entity module, Entity production)
        {
            var finishedBuffer = EntityManager.GetBuffer<FinishedProduction>(module);
            
            for(int i = 0; i < finishedBuffer.Length; i++)
            {
                if(finishedBuffer[i].Value == production)
                {
                    finishedBuffer.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs once per entity in finishedProductionQuery. The module is the entity's Parent. Both
        /// buffer removals happen before DestroyEntity, while the production's Entity value still
        /// identifies a live entity. This leaves the module with no stale references to it.
        /// </summary>
        private void OnUpdate_LambdaJob0_Execute(Entity entity, in Parent parent)
        {
            var module = parent.Value;

            RemoveFromChildren(module, entity);
            RemoveFromFinishedProduction(module, entity);

            // This is a structural change. It is allowed here because the job that calls this
            // method runs on the main thread through the structural-change entity provider.
            EntityManager.DestroyEntity(entity);
        }

        /// <summary>
        /// Matches every entity with both ProductionFinishedComponent and Parent, both read-only.
        /// These are the productions that DestroyFinishedProductionJob destroys.
        /// </summary>
        private EntityQuery finishedProductionQuery;

        private Unity.Profiling.ProfilerMarker __OnUpdate_LambdaJob0_profilerMarker;

        /// <summary>
        /// Matches all entities with ProductionCountComponent, with write access, because
        /// ResetProductionCountJob overwrites the Done field.
        /// </summary>
        private EntityQuery runsPerTurnQuery;

        private Unity.Profiling.ProfilerMarker __OnUpdate_LambdaJob1_profilerMarker;

        /// <summary>
        /// Builds both queries and both profiler markers. It also stores two run delegates for
        /// ResetProductionCountJob: a plain one, and a Burst-compiled one made from it.
        /// </summary>
        protected override unsafe void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            finishedProductionQuery = CreateFinishedProductionQuery(this);
            __OnUpdate_LambdaJob0_profilerMarker = new Unity.Profiling.ProfilerMarker("OnUpdate_LambdaJob0");
            runsPerTurnQuery = CreateRunsPerTurnQuery(this);
            ResetProductionCountJob.s_RunWithoutJobSystemDelegateFieldNoBurst = ResetProductionCountJob.RunWithoutJobSystem;
            // The Burst delegate is compiled from the plain delegate assigned just above, so that
            // assignment must come first.
            ResetProductionCountJob.s_RunWithoutJobSystemDelegateFieldBurst = Unity.Entities.InternalCompilerInterface.BurstCompile(ResetProductionCountJob.s_RunWithoutJobSystemDelegateFieldNoBurst);
            __OnUpdate_LambdaJob1_profilerMarker = new Unity.Profiling.ProfilerMarker("OnUpdate_LambdaJob1");
        }

        /// <summary>
        /// Builds the query from a single description that requires ProductionFinishedComponent and
        /// Parent, both read-only.
        /// </summary>
        public static Unity.Entities.EntityQuery CreateFinishedProductionQuery(Unity.Entities.ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new Unity.Entities.EntityQueryDesc[]{new Unity.Entities.EntityQueryDesc{All = new Unity.Entities.ComponentType[]{Unity.Entities.ComponentType.ReadOnly<ProductionFinishedComponent>(), Unity.Entities.ComponentType.ReadOnly<Unity.Transforms.Parent>()}}});
        }
        /// <summary>
        /// Builds the query from a single description that requires ProductionCountComponent with
        /// read-write access.
        /// </summary>
        public static Unity.Entities.EntityQuery CreateRunsPerTurnQuery(Unity.Entities.ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new Unity.Entities.EntityQueryDesc[]{new Unity.Entities.EntityQueryDesc{All = new Unity.Entities.ComponentType[]{Unity.Entities.ComponentType.ReadWrite<ProductionCountComponent>()}}});
        }

        [Unity.Entities.DOTSCompilerGeneratedAttribute]
        [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=1)]
        unsafe private partial struct DestroyFinishedProductionJob
        {
            /// <summary>
            /// Holds the owning system so that the lambda body can call its instance methods, which
            /// use EntityManager. ScheduleTimeInitialize must set it before PerformLambda runs, or
            /// the forwarded call has no target.
            /// </summary>
            public ProductionCleanupSystem hostInstance;
            private DestroyFinishedProductionJob.LambdaParameterValueProviders _lambdaParameterValueProviders;
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            DestroyFinishedProductionJob.LambdaParameterValueProviders.Runtimes* _runtimes;

            /// <summary>
            /// Forwards each entity and its Parent to OnUpdate_LambdaJob0_Execute on the host
            /// system, where the buffer edits and destruction happen.
            /// </summary>
            public void OriginalLambdaBody(Entity entity, [global::System.Runtime.InteropServices.In] ref Parent parent)
            {
                hostInstance.OnUpdate_LambdaJob0_Execute(entity, in parent);
            }
            /// <summary>
            /// Static delegate pointing at PerformLambda. The structural-change entity provider
            /// calls it once per matched entity.
            /// </summary>
            public static Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;
            // Wrapper method using correct signature to be used for function pointer.
            public static void PerformLambda(void* jobStructPtr, void* runtimesPtr, Unity.Entities.Entity entity)
            {
                // Reinterprets the untyped pointer as this job's Runtimes struct, which
                // PrepareToExecuteWithStructuralChanges filled before iteration began.
                ref DestroyFinishedProductionJob.LambdaParameterValueProviders.Runtimes runtimes = ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<DestroyFinishedProductionJob.LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                var __runtimeLambdaParameterFor_entity_entity = runtimes.runtime_entity.For(entity);
                // Reads the entity's Parent into a local copy so it can be passed by ref to the
                // lambda body. Changes made through that ref would not be written back.
                Unity.Transforms.Parent __runtimeLambdaParameterFor_parent_parent = runtimes.runtime_parent.For(entity, out Unity.Transforms.Parent ____runtimeLambdaParameterFor_parent_existing);
                // Reinterprets jobStructPtr as this job struct so the call reaches the
                // hostInstance stored in it.
                Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<DestroyFinishedProductionJob>(jobStructPtr).OriginalLambdaBody(__runtimeLambdaParameterFor_entity_entity, ref __runtimeLambdaParameterFor_parent_parent);
            }

            /// <summary>
            /// Binds the job to its system and initialises the parameter providers. Both steps must
            /// happen before iteration.
            /// </summary>
            public void ScheduleTimeInitialize(ProductionCleanupSystem componentSystem)
            {
                this.hostInstance = componentSystem;
                this._lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
            }
            [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=1)]
            struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnlyAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                [global::Unity.Collections.ReadOnlyAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Unity.Transforms.Parent> forParameter_parent;

                public void ScheduleTimeInitialize(ProductionCleanupSystem componentSystem)
                {
                    // The true arguments mark the entity and Parent providers as read-only,
                    // matching the ReadOnly types in finishedProductionQuery.
                    this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    this.forParameter_parent.ScheduleTimeInitialize(componentSystem, true);
                }
                public DestroyFinishedProductionJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(Unity.Entities.ComponentSystemBase p0, Unity.Entities.EntityQuery p1)
                {
                    DestroyFinishedProductionJob.LambdaParameterValueProviders.Runtimes runtime;
                    runtime = default(DestroyFinishedProductionJob.LambdaParameterValueProviders.Runtimes);
                    // Prepares the entity provider for the query before the per-parameter runtimes
                    // are taken, so that all of them are set up against the same system and query.
                    runtime._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_entity = this.forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_parent = this.forParameter_parent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return runtime;
                }

                /// <summary>
                /// Carries per-run state for the entity provider and for the entity and Parent
                /// lookups. PerformLambda reads it through a raw pointer.
                /// </summary>
                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Unity.Transforms.Parent>.StructuralChangeRuntime runtime_parent;
                }
            }
        }

        [Unity.Entities.DOTSCompilerGeneratedAttribute]
        [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=1)]
        [Unity.Burst.NoAliasAttribute]
        [Unity.Burst.BurstCompileAttribute]
        unsafe private partial struct ResetProductionCountJob : Unity.Entities.IJobChunk
        {
            ResetProductionCountJob.LambdaParameterValueProviders _lambdaParameterValueProviders;
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            ResetProductionCountJob.LambdaParameterValueProviders.Runtimes* _runtimes;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            internal void OriginalLambdaBody(Entity entity, ref ProductionCountComponent count)
            {
                // Only Done is written. Any other fields of ProductionCountComponent keep their
                // values.
                count.Done = 0;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            void IterateEntities(ref ArchetypeChunk chunk, [Unity.Burst.NoAliasAttribute]ref ResetProductionCountJob.LambdaParameterValueProviders.Runtimes runtimes)
            {
                // Walks the chunk's entities by index from 0 to Count − 1. For each index it
                // passes that entity and a ref into the chunk's ProductionCountComponent storage,
                // so the write in the lambda body lands in the chunk itself.
                int count = chunk.Count;
                for (int i = 0; i < count; i++)
                {
                    OriginalLambdaBody(runtimes.runtime_entity.For(i), ref runtimes.runtime_count.For(i));
                }
            }
            /// <summary>
            /// Delegate that runs the job without the job system and without Burst.
            /// OnCreateForCompiler assigns it.
            /// </summary>
            internal static Unity.Entities.InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldNoBurst;
            /// <summary>
            /// Burst-compiled version of the delegate above. OnCreateForCompiler creates it from
            /// the plain delegate.
            /// </summary>
            internal static Unity.Entities.InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldBurst;
            public void ScheduleTimeInitialize(ProductionCleanupSystem componentSystem)
            {
                this._lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
            }
            [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=1)]
            struct LambdaParameterValueProviders
            {
                [Unity.Burst.NoAliasAttribute]
                [global::Unity.Collections.ReadOnlyAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                [Unity.Burst.NoAliasAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionCountComponent> forParameter_count;

                public void ScheduleTimeInitialize(ProductionCleanupSystem componentSystem)
                {
                    this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    // The false argument requests write access for ProductionCountComponent, which
                    // the reset needs. The entity provider stays read-only.
                    this.forParameter_count.ScheduleTimeInitialize(componentSystem, false);
                }
                public ResetProductionCountJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteOnEntitiesInMethod(ref Unity.Entities.ArchetypeChunk p0, int p1, int p2)
                {
                    ResetProductionCountJob.LambdaParameterValueProviders.Runtimes runtime;
                    runtime = default(ResetProductionCountJob.LambdaParameterValueProviders.Runtimes);
                    // Binds both the entity and component runtimes to the chunk passed in, so
                    // IterateEntities can index them by entity position within that chunk.
                    runtime.runtime_entity = this.forParameter_entity.PrepareToExecuteOnEntitiesIn(ref p0);
                    runtime.runtime_count = this.forParameter_count.PrepareToExecuteOnEntitiesIn(ref p0);
                    return runtime;
                }

                [Unity.Burst.NoAliasAttribute]
                public struct Runtimes
                {
                    [Unity.Burst.NoAliasAttribute]
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.Runtime runtime_entity;
                    [Unity.Burst.NoAliasAttribute]
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionCountComponent>.Runtime runtime_count;
                }
            }
        }
    }
}
