/*
 * Runs in ProductionSystemGroup on the main thread and cancels every production entity marked with
 * ProductionCancelComponent. CancelProduction first takes the entity out of its parent's
 * ChildEntityGroup. If ResourcesConsumedComponent is present, it returns the consumed inputs to
 * the input storage, then removes the entity from the parent's QueuedProduction buffer. It clears
 * the parent's ActiveProductionComponent when that component points at this entity, broadcasts a
 * CanceledEvent and destroys the entity. The work uses EntityManager directly, so each step
 * happens immediately, including the structural ones. PerformLambda reads each matched entity's
 * buffer and components from prepared runtimes and forwards them to CancelProduction.
 */
using System.Runtime.InteropServices;
using Oblelin.Engine;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Storage;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Profiling;
using Unity.Transforms;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public partial class ProductionCancelSystem : MainThreadSystemBase
    {
        private EntityQuery m_entityQuery;
        private ProfilerMarker m_profilerMarker;

        /// <summary>
        /// The parent named by Parent must carry both a ChildEntityGroup and a QueuedProduction
        /// buffer, because GetBuffer is called on it for each; an entity that appears in neither
        /// list is still destroyed.
        /// </summary>
        private void CancelProduction(Entity entity, ref DynamicBuffer<ResourceInput> resourceInputBuffer,
            in ProductionCountComponent countComponent,in Parent parent,in InputStorageComponent storageComponent)
        {
            // The parent is the entity that owns the queue and the active-production slot, so all
            // cleanup except the resource return targets it.
            var parenEntity = parent.Value;
            // Remove from industry buildings ChildEntityGroup
            var childEntityGroupBuffer = EntityManager.GetBuffer<ChildEntityGroup>(parenEntity);
            // Only the first matching entry is removed; the break also avoids reading past the
            // shifted buffer after RemoveAt.
            for (var i = 0; i < childEntityGroupBuffer.Length; i++)
            {
                if (childEntityGroupBuffer[i].Value == entity)
                {
                    childEntityGroupBuffer.RemoveAt(i);
                    break;
                }
            }

            // Return resources
            if (EntityManager.HasComponent<ResourcesConsumedComponent>(entity))
            {
                var storage = Singleton<InventorySystem>.Instance.GetStorage(storageComponent.Value);
                // The counter is passed so the helper can return what was consumed for this
                // production entry; entries without ResourcesConsumedComponent skip this, so
                // nothing is returned for work that never took resources.
                var count = countComponent.Counter;
                CreateProductionHelper.ReturnConsumedResources(ref resourceInputBuffer, storage, count);
            }

            // Remove from QueuedProduction
            var addonQueue = EntityManager.GetBuffer<QueuedProduction>(parenEntity);
            // This is the same first-match removal as above; RemoveAt shifts later queue entries
            // down by one, so their order is kept.
            for (var i = 0; i < addonQueue.Length; i++)
            {
                if (addonQueue[i].Value == entity)
                {
                    addonQueue.RemoveAt(i);
                    break;
                }
            }

            // Refresh Active Production
            if (EntityManager.HasComponent<ActiveProductionComponent>(parenEntity))
            {
                var activeProductionComponent = EntityManager.GetComponentData<ActiveProductionComponent>(parenEntity);
                // A different production that is currently active on the parent keeps its
                // ActiveProductionComponent.
                if (entity == activeProductionComponent.Value)
                {
                    // Removing the component leaves the parent with no active production until
                    // something assigns one again.
                    EntityManager.RemoveComponent<ActiveProductionComponent>(parenEntity);
                }
            }
            
            // The event is sent while the entity still exists, so listeners receive a live parent
            // and production entity pair.
            ProductionEvents.BroadcastProductionEvent(parenEntity, new ProductionEvents.CanceledEvent(parenEntity, entity));

            // Destroy the entity
            EntityManager.DestroyEntity(entity);
        }
        
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            // The query is created once and stored for the update pass.
            m_entityQuery = InternalGetEntityQuery(this);
            m_profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
        }

        // Specify for compiler
        public static EntityQuery InternalGetEntityQuery(ComponentSystemBase componentSystem)
        {
            // Only entities that have all five types are cancelled; ResourceInput is the only
            // writable one, because the resource return reads and changes that buffer.
            return componentSystem.GetEntityQuery(new[] {
                new EntityQueryDesc {
                    All = new[] {
                        ComponentType.ReadOnly<ProductionCancelComponent>(),
                        ComponentType.ReadWrite<ResourceInput>(),
                        ComponentType.ReadOnly<ProductionCountComponent>(),
                        ComponentType.ReadOnly<Parent>(),
                        ComponentType.ReadOnly<InputStorageComponent>()
                    }
                }
            });
        }

        [DOTSCompilerGenerated]
        private partial struct __RunChangeScope1__Ref
        {
            public ProductionCancelSystem hostInstance;
            private LambdaParameterValueProviders _lambdaParameterValueProviders;
            [NativeDisableUnsafePtrRestriction]
            private unsafe LambdaParameterValueProviders.Runtimes* _runtimes;

            /// <summary>
            /// The body only forwards to the host system, so all cancel logic lives in
            /// CancelProduction.
            /// </summary>
            public void OriginalLambdaBody(Entity entity, ref DynamicBuffer<ResourceInput> resourceInputBuffer, [In] ref ProductionCountComponent countComponent, [In] ref Parent parent, [In] ref InputStorageComponent storageComponent)
            {
                hostInstance.CancelProduction(entity, ref resourceInputBuffer, in countComponent, in parent, in storageComponent);
            }

            public static unsafe Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;
            /// <summary>
            /// The entity's buffer and its three read-only components are fetched from the runtimes
            /// and handed to OriginalLambdaBody.
            /// </summary>
            public unsafe static void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
            {
                ref var runtimes = ref UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                Entity entityValue = runtimes.runtime_entity.For(entity);
                DynamicBuffer<ResourceInput> resourceInputBuffer = runtimes.runtime_resourceInputBuffer.For(entity);
                ProductionCountComponent countCopy;
                ProductionCountComponent countComponent = runtimes.runtime_countComponent.For(entity, out countCopy);
                Unity.Transforms.Parent parentCopy;
                Unity.Transforms.Parent parent = runtimes.runtime_parent.For(entity, out parentCopy);
                InputStorageComponent storageCopy;
                InputStorageComponent storageComponent = runtimes.runtime_storageComponent.For(entity, out storageCopy);
                UnsafeUtility.AsRef<__RunChangeScope1__Ref>(jobStructPtr).OriginalLambdaBody(entityValue, ref
                    resourceInputBuffer, ref countComponent, ref parent, ref storageComponent);
            }

            /// <summary>
            /// Scheduling only records the owning system; no other state is captured.
            /// </summary>
            public void ScheduleTimeInitialize(ProductionCancelSystem componentSystem)
            {
                hostInstance = componentSystem;
            }

            private struct LambdaParameterValueProviders
            {
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<ResourceInput> forParameter_resourceInputBuffer;
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionCountComponent> forParameter_countComponent;
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Unity.Transforms.Parent> forParameter_parent;
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<InputStorageComponent> forParameter_storageComponent;

                /// <summary>
                /// Each true flag marks a read-only parameter; the resource input buffer gets false
                /// because it is opened for writing.
                /// </summary>
                public void ScheduleTimeInitialize(ProductionCancelSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_resourceInputBuffer.ScheduleTimeInitialize(componentSystem, false);
                    forParameter_countComponent.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_parent.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_storageComponent.ScheduleTimeInitialize(componentSystem, true);
                }

                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<ResourceInput>.StructuralChangeRuntime runtime_resourceInputBuffer;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionCountComponent>.StructuralChangeRuntime runtime_countComponent;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Unity.Transforms.Parent>.StructuralChangeRuntime runtime_parent;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<InputStorageComponent>.StructuralChangeRuntime runtime_storageComponent;
                }

                /// <summary>
                /// The StructuralChange runtimes built here let CancelProduction remove components,
                /// shrink buffers and destroy entities while the query is being iterated.
                /// </summary>
                public LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
                {
                    LambdaParameterValueProviders.Runtimes runtimes = default(LambdaParameterValueProviders.Runtimes);
                    runtimes._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_resourceInputBuffer = forParameter_resourceInputBuffer.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_countComponent = forParameter_countComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_parent = forParameter_parent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_storageComponent = forParameter_storageComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return runtimes;
                }
            }
        }
    }
}
