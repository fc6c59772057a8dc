/*
 * Turns ADD_PRODUCTION_POINTS events into production deposits on a building's addons. The event
 * listener tags the target entity with AddProductionToBuildingComponent, which holds the amount.
 * Each entity that has that tag, a ProductionBuildingComponent and an addon slot buffer is then
 * visited by LambdaJob. LambdaJob credits the amount to every slotted addon that has
 * ProductionAddonComponent and an active production not marked for manual collection. Deposits and
 * the DepositInProgressComponent flag go through a command buffer, but the tag is removed at once
 * through the EntityManager, so a building is processed again only after a new event.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Oblelin.Game;
using System.Diagnostics.CodeAnalysis;
using Unity.Profiling;
using CodeGeneratedJobForEach = Unity.Entities.CodeGeneratedJobForEach;

namespace Oblelin.Game.Production
{
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    [UpdateAfter(typeof(ProductionRunningSystem))]
    public partial class ProductionDepositSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            // The tuple must have the same shape as ADD_PRODUCTION_POINTS's (Entity, int); tuple
            // element names do not change the type. OnDestroy removes this same method from the
            // same event.
            EventBus.AddListener<(Entity module, int depositAmount)>(ProductionEvents.ADD_PRODUCTION_POINTS, AddProductionToBuilding);
        }

        protected override void OnDestroy()
        {
            EventBus.RemoveListener<(Entity module, int depositAmount)>(ProductionEvents.ADD_PRODUCTION_POINTS, AddProductionToBuilding);
        }

        /// <summary>
        /// Only records the request: the amount is stored on the entity as
        /// AddProductionToBuildingComponent, and distributing it to addons waits for the query
        /// pass. This is an immediate structural change made through EntityManager.
        /// </summary>
        void AddProductionToBuilding((Entity module, int depositAmount) e)
        {
            var em = EntityManager;
            em.AddComponentData(e.module, new AddProductionToBuildingComponent()
            {
                Value = e.depositAmount
            });
        }

        /// <summary>
        /// True only when the addon has an ActiveProductionComponent and the production entity it
        /// points to lacks ManualCollectionComponent. The component is read only after HasComponent
        /// succeeds, so an addon with no active production returns false without a lookup. Example:
        /// an active production that needs manual collection gives false, so that addon receives no
        /// deposit.
        /// </summary>
        bool HasActiveProduction(Entity module)
        {
            bool hasActiveProduction = EntityManager.HasComponent<ActiveProductionComponent>(module);

            if (hasActiveProduction)
            {
                var production = EntityManager.GetComponentData<ActiveProductionComponent>(module).Value;
                hasActiveProduction &= !EntityManager.HasComponent<ManualCollectionComponent>(production);
            }

            return hasActiveProduction;
        }

        #region SubClass SourceGenerator

        /// <summary>
        /// Built once when the system is created and kept together with the profiler marker for the
        /// per-entity pass.
        /// </summary>
        EntityQuery lambdaQuery;
        ProfilerMarker lambdaProfilerMarker;
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            lambdaQuery = GetLambdaQuery(this);
            lambdaProfilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
        }
        
        /// <summary>
        /// Matches entities that have all three components. The slot buffer is read-write because
        /// the body takes it by ref; the other two are read-only. Buildings without the trigger
        /// component are not matched, so they cost nothing between events.
        /// </summary>
        public static EntityQuery GetLambdaQuery(ComponentSystemBase componentSystem)
        {
            EntityQueryDesc[] queryDescs = new EntityQueryDesc[1];
            EntityQueryDesc queryDesc = new EntityQueryDesc();
            queryDescs[0] = queryDesc;
            queryDesc.All = new ComponentType[] {ComponentType.ReadOnly<ProductionBuildingComponent>(),ComponentType.ReadWrite<BuildingAddOnSlotBufferComponent>(),ComponentType.ReadOnly<AddProductionToBuildingComponent>()};
            EntityQuery query = componentSystem.GetEntityQuery(queryDescs);
            return query;
        }
        
        /// <summary>
        /// Holds the captured system and command buffer, which LambdaJob copies in with
        /// ReadFromDisplayClass and back out with WriteToDisplayClass. Its own body only throws, so
        /// deposit logic must be changed in LambdaJob.OriginalLambdaBody.
        /// </summary>
        struct LambdaDisplayClass
        {
            public ProductionDepositSystem ecb_team;
            public EntityCommandBuffer ecb;
            internal void OriginalLambdaBody(Entity entity, ref DynamicBuffer<BuildingAddOnSlotBufferComponent> buildingAddOnSlotBuffer, in AddProductionToBuildingComponent addProductionComponent)
            {
                LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
            }
        }
        
        [DOTSCompilerGenerated]
        partial struct LambdaJob
        {
            public ProductionDepositSystem ecb_team;
            public EntityCommandBuffer ecb;
            LambdaParameterValueProviders _lambdaParameterValueProviders;
            internal void OriginalLambdaBody(Entity entity, ref DynamicBuffer<BuildingAddOnSlotBufferComponent> buildingAddOnSlotBuffer, in AddProductionToBuildingComponent addProductionComponent)
            {
                var depositAmount = addProductionComponent.Value;
                // Every slot is checked; slots whose addon fails the tests below are skipped
                // without stopping the loop.
                for (int i = 0; i < buildingAddOnSlotBuffer.Length; i++)
                {
                    var addon = buildingAddOnSlotBuffer[i].AddOnEntity;
                    // Both checks read through EntityManager directly, so they see the world
                    // before any command queued in ecb is played back.
                    if (ecb_team.EntityManager.HasComponent<ProductionAddonComponent>(addon) && ecb_team.HasActiveProduction(addon))
                    {
                        if (ecb_team.EntityManager.HasComponent<ProductionDepositComponent>(addon))
                        {
                            // Accumulates onto an existing deposit: a stored 10 plus a
                            // depositAmount of 5 is set to 15. An addon without the component
                            // starts at the deposited amount instead.
                            var depositComponent = ecb_team.EntityManager.GetComponentData<ProductionDepositComponent>(addon);
                            ecb.SetComponent(addon, new ProductionDepositComponent()
                            {
                                Value = depositComponent.Value + depositAmount
                            });
                        }
                        else
                        {
                            ecb.AddComponent(addon, new ProductionDepositComponent()
                            {
                                Value = depositAmount
                            });
                        }

                        // Added for every addon that received points in this pass, whether the
                        // deposit was new or accumulated.
                        ecb.AddComponent<DepositInProgressComponent>(addon);
                    }
                }

                // Runs after the slot loop, so the buffer is fully read before this structural
                // change. Removing the trigger takes the building out of the query, which keeps
                // the same amount from being deposited again on the next update.
                ecb_team.EntityManager.RemoveComponent<AddProductionToBuildingComponent>(entity);
            }

            
            public void ReadFromDisplayClass(ref ProductionDepositSystem.LambdaDisplayClass displayClass)
            {
                ecb_team = displayClass.ecb_team;
                ecb = displayClass.ecb;
            }
            
            public void WriteToDisplayClass(ref ProductionDepositSystem.LambdaDisplayClass displayClass)
            {
                displayClass.ecb_team = ecb_team;
                displayClass.ecb = ecb;
            }
            
            [NativeDisableUnsafePtrRestriction] unsafe LambdaParameterValueProviders.Runtimes* _runtimes;
            
            public static unsafe CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;
            /// <summary>
            /// Called once per matched entity. It resolves the entity, slot buffer and trigger
            /// component from the prepared runtimes, then runs OriginalLambdaBody on the job struct
            /// at jobStructPtr.
            /// </summary>
            public static unsafe void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
            {
                ref LambdaParameterValueProviders.Runtimes runtimes = ref UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                Entity runtime_entity = runtimes.runtime_entity.For(entity);
                DynamicBuffer<BuildingAddOnSlotBufferComponent> runtime_buildingAddOnSlotBuffer = runtimes.runtime_buildingAddOnSlotBuffer.For(entity);
                AddProductionToBuildingComponent runtime_addProductionComponent = runtimes.runtime_addProductionComponent.For(entity, out var runtime_addProductionComponent_backup);
                UnsafeUtility.AsRef<ProductionDepositSystem.LambdaJob>(jobStructPtr).OriginalLambdaBody(runtime_entity, ref runtime_buildingAddOnSlotBuffer, in runtime_addProductionComponent);
            }
            
            /// <summary>
            /// Loads the system and command buffer from the display class before the body can run.
            /// </summary>
            public void ScheduleTimeInitialize(ProductionDepositSystem componentSystem, ref ProductionDepositSystem.LambdaDisplayClass displayClass)
            {
                ReadFromDisplayClass(ref displayClass);
            }
            
            [SuppressMessage("Microsoft.Performance", "CS0169", MessageId = "Field is not used.")]
            [SuppressMessage("Microsoft.Performance", "CS0649", MessageId = "Field is never assigned to, and will always have its default value")]
            struct LambdaParameterValueProviders
            {
                [ReadOnly] Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<BuildingAddOnSlotBufferComponent> forParameter_buildingAddOnSlotBuffer;
                [ReadOnly] Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<AddProductionToBuildingComponent> forParameter_addProductionComponent;

                /// <summary>
                /// The flag marks read-only access: true for the entity and the trigger component,
                /// false for the slot buffer, which the body receives by ref.
                /// </summary>
                public void ScheduleTimeInitialize(ProductionDepositSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_buildingAddOnSlotBuffer.ScheduleTimeInitialize(componentSystem, false);
                    forParameter_addProductionComponent.ScheduleTimeInitialize(componentSystem, true);
                }

                /// <summary>
                /// Prepares each provider for the given query in a form that allows structural
                /// changes during iteration. The body needs this because it removes a component
                /// from the entity currently being visited.
                /// </summary>
                public unsafe Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
                {
                    Runtimes runtimes = default;
                    runtimes._entityProvider.PrepareToExecuteWithStructuralChanges(system, query);
                    runtimes.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(system, query);
                    runtimes.runtime_buildingAddOnSlotBuffer = forParameter_buildingAddOnSlotBuffer.PrepareToExecuteWithStructuralChanges(system, query);
                    runtimes.runtime_addProductionComponent = forParameter_addProductionComponent.PrepareToExecuteWithStructuralChanges(system, query);
                    return runtimes;
                }
                
                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<BuildingAddOnSlotBufferComponent>.StructuralChangeRuntime runtime_buildingAddOnSlotBuffer;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<AddProductionToBuildingComponent>.StructuralChangeRuntime runtime_addProductionComponent;
                }
            }
        }

        #endregion
    }
}
