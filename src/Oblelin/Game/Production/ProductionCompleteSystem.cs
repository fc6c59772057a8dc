/*
 * Turns completed productions into finished ones. Each entity with ProductionCompleteComponent,
 * ResourceInput and ResourceOutput buffers, Parent and OutputStorageComponent is taken off its
 * module's QueuedProduction buffer. The module's ActiveProductionComponent is cleared if it points
 * at this entity. A complete event is then broadcast, ProductionCompleteComponent is swapped for
 * ProductionFinishedComponent, and the entity is appended to the module's FinishedProduction
 * buffer. That marker and buffer entry are exactly what ProductionCleanupSystem later queries and
 * removes before destroying the entity. All work runs on the main thread with structural changes.
 */
using Unity.Entities;
using Unity.Jobs;
using Unity.Transforms;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;

namespace Oblelin.Game.Production
{
    /// <summary>
    /// System that handles production that have finished
    /// </summary>
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public partial class ProductionCompleteSystem : MainThreadSystemBase
    {
        /// <summary>
        /// The module is the production's Parent. The steps run in a fixed order: dequeue, clear
        /// the active production, broadcast, swap markers, then record as finished. Removing
        /// ProductionCompleteComponent takes the entity out of this system's query, so it is
        /// processed once.
        /// </summary>
        private void OnUpdate_LambdaJob0_Execute(Entity entity, ref DynamicBuffer<ResourceInput> resourceInputBuffer, ref DynamicBuffer<ResourceOutput> resourceOutputBuffer, in Parent parent, in OutputStorageComponent storageComponent)
        {
            var module = parent.Value;

            // remove from queue
            var productionBuffer = EntityManager.GetBuffer<QueuedProduction>(module);

            // Searches the module's queue linearly. GetBuffer requires the module to have a
            // QueuedProduction buffer. If the entity is not queued, nothing is removed and
            // ProductionQueuedComponent stays on the entity.
            for (int queueIndex = 0; queueIndex < productionBuffer.Length; queueIndex++)
            {
                if (productionBuffer[queueIndex].Value == entity)
                {
                    // Removes only the first match and then breaks, because RemoveAt shifts later
                    // entries down. For example, [P, X] becomes [X].
                    productionBuffer.RemoveAt(queueIndex);
                    
                    // Dropping the queued marker happens only when a queue entry was actually
                    // removed, so the marker and the queue stay in agreement.
                    EntityManager.RemoveComponent<ProductionQueuedComponent>(entity);
                    
                    break;
                }
            }

            // We can not start this production again. remove active production component from module if current active is this one
            if (EntityManager.GetComponentData<ActiveProductionComponent>(module).Value == entity)
            {
                // Clears the module's active production only when it is this entity.
                // GetComponentData above requires the module to still have an
                // ActiveProductionComponent at this point.
                EntityManager.RemoveComponent<ActiveProductionComponent>(module);
            }

            // Broadcast finished event
            ProductionEvents.BroadcastProductionEvent(module, new ProductionEvents.CompleteEvent(module, entity));
            EntityManager.RemoveComponent<ProductionCompleteComponent>(entity);
            // ProductionFinishedComponent, together with Parent, puts the entity into
            // ProductionCleanupSystem's finishedProductionQuery.
            EntityManager.AddComponent<ProductionFinishedComponent>(entity);

            // Creates the FinishedProduction buffer only when the module has none yet, so the
            // GetBuffer call below always finds it.
            if (!EntityManager.HasComponent<FinishedProduction>(module))
            {
                EntityManager.AddBuffer<FinishedProduction>(module);
            }

            // Fetched fresh after the structural changes above, instead of reusing a handle taken
            // before them.
            var finishBuffer = EntityManager.GetBuffer<FinishedProduction>(module);

            // Each finished production adds one entry. ProductionCleanupSystem later removes that
            // entry by matching on the Value field.
            finishBuffer.Add(new FinishedProduction()
            {
                Value = entity
            });
        }

        /// <summary>
        /// Requires ProductionCompleteComponent, ResourceInput, ResourceOutput, Parent and
        /// OutputStorageComponent. Any entity missing one of these is not processed.
        /// </summary>
        private EntityQuery finishedProductionQuery;

        private Unity.Profiling.ProfilerMarker __OnUpdate_LambdaJob0_profilerMarker;

        /// <summary>
        /// Builds the query and the profiler marker once, when the system is created.
        /// </summary>
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            finishedProductionQuery = CreateFinishedProductionQuery(this);
            __OnUpdate_LambdaJob0_profilerMarker = new Unity.Profiling.ProfilerMarker("OnUpdate_LambdaJob0");
        }

        /// <summary>
        /// ProductionCompleteComponent, Parent and OutputStorageComponent are read-only. The two
        /// resource buffers are read-write.
        /// </summary>
        public static Unity.Entities.EntityQuery CreateFinishedProductionQuery(Unity.Entities.ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new Unity.Entities.EntityQueryDesc[]{new Unity.Entities.EntityQueryDesc{All = new Unity.Entities.ComponentType[]{Unity.Entities.ComponentType.ReadOnly<ProductionCompleteComponent>(), Unity.Entities.ComponentType.ReadWrite<ResourceInput>(), Unity.Entities.ComponentType.ReadWrite<ResourceOutput>(), Unity.Entities.ComponentType.ReadOnly<Unity.Transforms.Parent>(), Unity.Entities.ComponentType.ReadOnly<OutputStorageComponent>()}}});
        }
        [Unity.Entities.DOTSCompilerGeneratedAttribute]
        [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=1)]
        unsafe private partial struct CompleteProductionJob
        {
            /// <summary>
            /// The owning system, set by ScheduleTimeInitialize. The lambda body forwards through
            /// it to reach EntityManager.
            /// </summary>
            public ProductionCompleteSystem hostInstance;
            private CompleteProductionJob.LambdaParameterValueProviders _lambdaParameterValueProviders;
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            CompleteProductionJob.LambdaParameterValueProviders.Runtimes* _runtimes;

            public void OriginalLambdaBody(Entity entity, ref Unity.Entities.DynamicBuffer<ResourceInput> resourceInputBuffer, ref Unity.Entities.DynamicBuffer<ResourceOutput> resourceOutputBuffer, [global::System.Runtime.InteropServices.In] ref Parent parent, [global::System.Runtime.InteropServices.In] ref OutputStorageComponent storageComponent)
            {
                // Forwards all five parameters unchanged to OnUpdate_LambdaJob0_Execute on the
                // host system.
                hostInstance.OnUpdate_LambdaJob0_Execute(entity, ref resourceInputBuffer, ref resourceOutputBuffer, in parent, in storageComponent);
            }
            public static Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;
            // Wrapper method using correct signature to be used for function pointer.
            public static void PerformLambda(void* jobStructPtr, void* runtimesPtr, Unity.Entities.Entity entity)
            {
                // Reinterprets the untyped pointer as the Runtimes struct that
                // PrepareToExecuteWithStructuralChanges returned for this run.
                ref CompleteProductionJob.LambdaParameterValueProviders.Runtimes runtimes = ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<CompleteProductionJob.LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                var __runtimeLambdaParameterFor_boostComponent_entity = runtimes.runtime_entity.For(entity);
                Unity.Entities.DynamicBuffer<ResourceInput> __runtimeLambdaParameterFor_boostComponent_resourceInputBuffer = runtimes.runtime_resourceInputBuffer.For(entity);
                Unity.Entities.DynamicBuffer<ResourceOutput> __runtimeLambdaParameterFor_boostComponent_resourceOutputBuffer = runtimes.runtime_resourceOutputBuffer.For(entity);
                // Parent and OutputStorageComponent are copied into locals so they can be passed
                // by ref. The buffers are handles into the entity's own storage.
                Unity.Transforms.Parent __runtimeLambdaParameterFor_boostComponent_parent = runtimes.runtime_parent.For(entity, out Unity.Transforms.Parent ____runtimeLambdaParameterFor_boostComponent_existing);
                OutputStorageComponent __runtimeLambdaParameterFor_boostComponent_storageComponent = runtimes.runtime_storageComponent.For(entity, out OutputStorageComponent ____runtimeLambdaParameterFor_boostComponent_existing_0);
                Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<CompleteProductionJob>(jobStructPtr).OriginalLambdaBody(__runtimeLambdaParameterFor_boostComponent_entity, ref __runtimeLambdaParameterFor_boostComponent_resourceInputBuffer, ref __runtimeLambdaParameterFor_boostComponent_resourceOutputBuffer, ref __runtimeLambdaParameterFor_boostComponent_parent, ref __runtimeLambdaParameterFor_boostComponent_storageComponent);
            }

            /// <summary>
            /// Only hostInstance is bound here. The parameter providers are prepared through
            /// PrepareToExecuteWithStructuralChanges.
            /// </summary>
            public void ScheduleTimeInitialize(ProductionCompleteSystem componentSystem)
            {
                this.hostInstance = componentSystem;
            }
            [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=1)]
            struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnlyAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<ResourceInput> forParameter_resourceInputBuffer;
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<ResourceOutput> forParameter_resourceOutputBuffer;
                [global::Unity.Collections.ReadOnlyAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Unity.Transforms.Parent> forParameter_parent;
                [global::Unity.Collections.ReadOnlyAttribute]
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<OutputStorageComponent> forParameter_storageComponent;

                /// <summary>
                /// The true arguments give read-only access to the entity, Parent and
                /// OutputStorageComponent. The false arguments give read-write access to both
                /// resource buffers, matching the query.
                /// </summary>
                public void ScheduleTimeInitialize(ProductionCompleteSystem componentSystem)
                {
                    this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    this.forParameter_resourceInputBuffer.ScheduleTimeInitialize(componentSystem, false);
                    this.forParameter_resourceOutputBuffer.ScheduleTimeInitialize(componentSystem, false);
                    this.forParameter_parent.ScheduleTimeInitialize(componentSystem, true);
                    this.forParameter_storageComponent.ScheduleTimeInitialize(componentSystem, true);
                }
                /// <summary>
                /// Prepares the entity provider and every parameter runtime against the same system
                /// and query, then returns them together for PerformLambda to read.
                /// </summary>
                public CompleteProductionJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(Unity.Entities.ComponentSystemBase p0, Unity.Entities.EntityQuery p1)
                {
                    CompleteProductionJob.LambdaParameterValueProviders.Runtimes runtime;
                    runtime = default(CompleteProductionJob.LambdaParameterValueProviders.Runtimes);
                    runtime._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_entity = this.forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_resourceInputBuffer = this.forParameter_resourceInputBuffer.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_resourceOutputBuffer = this.forParameter_resourceOutputBuffer.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_parent = this.forParameter_parent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtime.runtime_storageComponent = this.forParameter_storageComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return runtime;
                }

                /// <summary>
                /// Per-run state for the entity provider and for each lambda parameter. Its fields
                /// are laid out in the order PerformLambda reads them.
                /// </summary>
                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<ResourceInput>.StructuralChangeRuntime runtime_resourceInputBuffer;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<ResourceOutput>.StructuralChangeRuntime runtime_resourceOutputBuffer;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Unity.Transforms.Parent>.StructuralChangeRuntime runtime_parent;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<OutputStorageComponent>.StructuralChangeRuntime runtime_storageComponent;
                }
            }
        }
    }
}
