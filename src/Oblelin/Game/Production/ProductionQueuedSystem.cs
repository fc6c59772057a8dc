/*
 * Starts queued productions one at a time per owner. For each entity that holds a QueuedProduction
 * buffer and has no ActiveProductionComponent, the first queued production is taken off the
 * buffer. That production is switched from queued to ready through the command buffer and recorded
 * as the owner's active production. Adding ActiveProductionComponent takes the owner out of the
 * query, so the next queued entry is only started once that component is gone again.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Burst;
using Unity.Entities;
using Unity.Profiling;
using Game.General.Scripts.Energy;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    public partial class ProductionQueuedSystem : MainThreadSystemBase
    {
        private EntityQuery _lambdaJob0Query;
        private ProfilerMarker _lambdaJob0ProfilerMarker;
        public ProductionQueuedSystem()
        {
        }
        
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            _lambdaJob0Query = __lambdaJob0_EntityQuery0(this);
            _lambdaJob0ProfilerMarker = new ProfilerMarker(@"OnUpdate_LambdaJob0");
        }
        
        /// <summary>
        /// Matches owners with a production queue and no active production. There is no change
        /// filter, so every such owner is visited each update, including ones whose queue is empty.
        /// </summary>
        public static EntityQuery __lambdaJob0_EntityQuery0(ComponentSystemBase componentSystem)
        {
            var queryDescriptions = new EntityQueryDesc[1];
            var queryDescription = new EntityQueryDesc();
            queryDescriptions[0] = queryDescription;
            queryDescription.All = new ComponentType[]{ComponentType.ReadWrite<QueuedProduction>()};
            queryDescription.None = new ComponentType[]{ComponentType.ReadWrite<ActiveProductionComponent>()};
            var query = componentSystem.GetEntityQuery(queryDescriptions);
            return query;
        }
        
        private struct Lambdaj_0_Context
        {
            public EntityCommandBuffer ecb;
            public ProductionQueuedSystem __this;
            
            internal void Invoke(Entity entity, ref DynamicBuffer<QueuedProduction> queuedProductionBuffer) => LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
        }
        
        [global::Unity.Entities.DOTSCompilerGeneratedAttribute]
        private partial struct Lambdaj_0_JobData
        {
            public EntityCommandBuffer ecb;
            public ProductionQueuedSystem __this;
            private LambdaParameterValueProviders _lambdaParameterValueProviders;
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            private unsafe LambdaParameterValueProviders.Runtimes* _runtimes;
            
            /// <summary>
            /// An empty buffer leaves the owner untouched and still matching the query.
            /// </summary>
            internal void OriginalLambdaBody(Entity entity, ref DynamicBuffer<QueuedProduction> queuedProductionBuffer)
            {
                if (queuedProductionBuffer.Length > 0)
                {
                    // Index 0 is the oldest entry, and RemoveAt shifts the rest down, so the queue
                    // is served first in, first out.
                    var productionEntity = queuedProductionBuffer[0].Value;
                    queuedProductionBuffer.RemoveAt(0);
                    // The production's component swap goes through the command buffer and is
                    // applied on playback, while the active component below is added to the owner
                    // immediately through the EntityManager.
                    ecb.RemoveComponent<ProductionQueuedComponent>(productionEntity);
                    ecb.AddComponent<ProductionReadyComponent>(productionEntity);
                    EntityManager em = __this.EntityManager;
                    // This is an immediate structural change to the owner itself, made after the
                    // last access to its buffer in this body.
                    em.AddComponentData(entity, new ActiveProductionComponent {Value = productionEntity});
                }
            }
            
            /// <summary>
            /// Copies the command buffer and system reference from the context into this job data;
            /// WriteToDisplayClass copies them back.
            /// </summary>
            public void ReadFromDisplayClass(ref Lambdaj_0_Context displayClass)
            {
                ecb = displayClass.ecb;
                __this = displayClass.__this;
            }
            
            public void WriteToDisplayClass(ref Lambdaj_0_Context displayClass)
            {
                displayClass.ecb = ecb;
                displayClass.__this = __this;
            }
            
            public static unsafe global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = new global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate(PerformLambda);
            
            /// <summary>
            /// Runs the body for one owner. The buffer is handed over as a view of the owner's
            /// buffer, so RemoveAt edits it in place and nothing is written back afterwards.
            /// </summary>
            public static unsafe void PerformLambda(void* jobStructPtr, void* runtimesPtr, global::Unity.Entities.Entity entity)
            {
                ref var runtimes = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                var e1 = runtimes.runtime_entity.For(entity);
                DynamicBuffer<QueuedProduction> p2 = runtimes.runtime_queuedProductionBuffer.For(entity);
                
                ref var jobStruct = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<Lambdaj_0_JobData>(jobStructPtr);
                jobStruct.OriginalLambdaBody(e1, ref p2);
            }
            
            public void ScheduleTimeInitialize(ProductionQueuedSystem componentSystem, ref Lambdaj_0_Context displayClass)
            {
                ReadFromDisplayClass(ref displayClass);
            }
            
            private struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnlyAttribute]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<QueuedProduction> forParameter_queuedProductionBuffer;
                
                /// <summary>
                /// True marks the entity as read-only; the buffer is opened writable because the
                /// body removes entries from it.
                /// </summary>
                public void ScheduleTimeInitialize(ProductionQueuedSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_queuedProductionBuffer.ScheduleTimeInitialize(componentSystem, false);
                }
                
                /// <summary>
                /// Builds the per-update runtimes from the system and query, one for the entity
                /// provider, one for the entity and one for the buffer.
                /// </summary>
                public global::Oblelin.Game.Production.ProductionQueuedSystem.Lambdaj_0_JobData.LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
                {
                    Oblelin.Game.Production.ProductionQueuedSystem.Lambdaj_0_JobData.LambdaParameterValueProviders.Runtimes p2;
                    p2 = new Oblelin.Game.Production.ProductionQueuedSystem.Lambdaj_0_JobData.LambdaParameterValueProviders.Runtimes();
                    p2._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    p2.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    p2.runtime_queuedProductionBuffer = forParameter_queuedProductionBuffer.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return p2;
                }
                
                public struct Runtimes
                {
                    public global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<QueuedProduction>.StructuralChangeRuntime runtime_queuedProductionBuffer;
                }
            }
        }
        
    }

}
