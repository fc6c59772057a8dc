/*
 * For each entity that has BuildingInitComponent, an add-on slot buffer and
 * ProductionBuildingComponent, this walks the building's add-on slots and turns every production
 * console add-on into a production add-on. A console counts when its config's console type is
 * Crafting, Cantina, Recycling or FarmingPlot. For each such add-on it records, through an
 * EntityCommandBuffer, a ProductionAddonComponent carrying the building's production type plus
 * empty QueuedProduction and FinishedProduction buffers. OnCreateForCompiler builds the query
 * once. PerformLambda resolves each entity's data from prepared runtimes and then calls
 * OriginalLambdaBody, which uses the system and command buffer copied in from the scope struct.
 */
using System.Runtime.InteropServices;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Interactions;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Profiling;

namespace Oblelin.Game.Production
{
    public partial class ProductionAddonInitSystem : MainThreadSystemBase
    {
        private EntityQuery m_entityQuery;
        private ProfilerMarker m_profilerMarker;

        /// <summary>
        /// Four console types return true and every other value returns false, so a console type
        /// missing from this switch never gets production components on its add-ons.
        /// </summary>
        private bool IsProductionConsole(BuildingAddOnConfig config)
        {
            switch (config.BuildingConsoleType)
            {
                case BuildingConsoleType.Crafting:
                    return true;
                case BuildingConsoleType.Cantina:
                    return true;
                case BuildingConsoleType.Recycling:
                    return true;
                case BuildingConsoleType.FarmingPlot:
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            // The query is built once here and reused on every update; entities without all three
            // required components are never visited.
            m_entityQuery = InternalGetEntityQuery(this);
            // This marker names the profiling sample for the per-entity pass.
            m_profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
        }

        // Specify for compiler
        public static EntityQuery InternalGetEntityQuery(ComponentSystemBase componentSystem)
        {
            // A single description with an All list means an entity must carry every listed type;
            // only the slot buffer is declared writable.
            return componentSystem.GetEntityQuery(new[] {
                new EntityQueryDesc {
                    All = new[] {
                        ComponentType.ReadOnly<BuildingInitComponent>(),
                        ComponentType.ReadWrite<BuildingAddOnSlotBufferComponent>(),
                        ComponentType.ReadOnly<ProductionBuildingComponent>()
                    }
                }
            });
        }

        /// <summary>
        /// This is the scope that carries the owning system and the command buffer into the
        /// per-entity body; Ref copies these fields in and out.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct __RunChangeScope1__
        {
            public ProductionAddonInitSystem hostInstance;
            public EntityCommandBuffer ecb;
        }

        [DOTSCompilerGenerated]
        private partial struct __RunChangeScope1__Ref
        {
            public ProductionAddonInitSystem hostInstance;
            public EntityCommandBuffer ecb;
            private LambdaParameterValueProviders _lambdaParameterValueProviders;
            [NativeDisableUnsafePtrRestriction]
            private unsafe LambdaParameterValueProviders.Runtimes* _runtimes;

            /// <summary>
            /// Nothing is added to any entity here directly; every change is recorded into ecb and
            /// takes effect only when that buffer is played back.
            /// </summary>
            internal void OriginalLambdaBody(Entity entity, ref DynamicBuffer<BuildingAddOnSlotBufferComponent> buildingAddOnSlotBuffer, in ProductionBuildingComponent productionBuildingComponent)
            {
                // An empty slot buffer records nothing for that building.
                for (int i = 0; i < buildingAddOnSlotBuffer.Length; i++)
                {
                    var addOnEntity = buildingAddOnSlotBuffer[i].AddOnEntity;
                    var buildingAddOnConfig = addOnEntity.GetConfig<BuildingAddOnConfig>();
                    // Add-ons whose console type is not a production type are left untouched.
                    if (!hostInstance.IsProductionConsole(buildingAddOnConfig)) continue;

                    // The add-on takes the production type of the building it is slotted into, so
                    // two buildings of different types give their consoles different types.
                    ecb.AddComponent(addOnEntity, new ProductionAddonComponent
                    {
                        Type = productionBuildingComponent.Type
                    });

                    // Both buffers start empty; they hold the add-on's queued and finished
                    // production entries.
                    ecb.AddBuffer<QueuedProduction>(addOnEntity);
                    ecb.AddBuffer<FinishedProduction>(addOnEntity);
                }
            }

            /// <summary>
            /// This copies the system and command buffer out of the scope struct so the body can
            /// use hostInstance and ecb.
            /// </summary>
            public void ReadFromDisplayClass(ref __RunChangeScope1__ displayClass)
            {
                hostInstance = displayClass.hostInstance;
                ecb = displayClass.ecb;
            }

            /// <summary>
            /// This writes the same two fields back so the scope struct matches the Ref copy.
            /// </summary>
            public void WriteToDisplayClass(ref __RunChangeScope1__ displayClass)
            {
                displayClass.hostInstance = hostInstance;
                displayClass.ecb = ecb;
            }

            public static unsafe Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate
                _performLambdaDelegate = PerformLambda;
            /// <summary>
            /// The per-entity entry point receives untyped pointers to the Ref struct and to the
            /// runtimes, reinterprets them, fetches the entity's values and forwards them to
            /// OriginalLambdaBody.
            /// </summary>
            public unsafe static void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
            {
                ref var runtimes = ref UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                Entity entityValue = runtimes.runtime_entity.For(entity);
                DynamicBuffer<BuildingAddOnSlotBufferComponent> buildingAddOnSlotBuffer = runtimes.runtime_buildingAddOnSlotBuffer.For(entity);
                ProductionBuildingComponent productionBuildingCopy;
                // The component is read through the runtime into a local, and the body receives it
                // as an in parameter.
                ProductionBuildingComponent productionBuildingComponent = runtimes.runtime_productionBuildingComponent.For(entity, out productionBuildingCopy);
                UnsafeUtility.AsRef<__RunChangeScope1__Ref>(jobStructPtr).OriginalLambdaBody(
                    entityValue, ref buildingAddOnSlotBuffer, in productionBuildingComponent);
            }

            /// <summary>
            /// Scheduling only copies the scope fields into this struct; the value providers are
            /// prepared separately.
            /// </summary>
            public void ScheduleTimeInitialize(ProductionAddonInitSystem componentSystem, ref __RunChangeScope1__ displayClass)
            {
                ReadFromDisplayClass(ref displayClass);
            }

            private struct LambdaParameterValueProviders
            {
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<BuildingAddOnSlotBufferComponent> forParameter_buildingAddOnSlotBuffer;
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionBuildingComponent> forParameter_productionBuildingComponent;

                /// <summary>
                /// The true flags mark the entity and ProductionBuildingComponent as read-only; the
                /// slot buffer gets false because it is opened for writing.
                /// </summary>
                public void ScheduleTimeInitialize(ProductionAddonInitSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_buildingAddOnSlotBuffer.ScheduleTimeInitialize(componentSystem, false);
                    forParameter_productionBuildingComponent.ScheduleTimeInitialize(componentSystem, true);
                }

                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_DynamicBuffer<BuildingAddOnSlotBufferComponent>.StructuralChangeRuntime runtime_buildingAddOnSlotBuffer;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionBuildingComponent>.StructuralChangeRuntime runtime_productionBuildingComponent;
                }

                /// <summary>
                /// This fills one runtime per parameter, plus the entity provider, for the given
                /// system and query, so PerformLambda can fetch values while structural changes are
                /// allowed.
                /// </summary>
                public LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
                {
                    LambdaParameterValueProviders.Runtimes runtimes = default(LambdaParameterValueProviders.Runtimes);
                    runtimes._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_buildingAddOnSlotBuffer = forParameter_buildingAddOnSlotBuffer.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_productionBuildingComponent = forParameter_productionBuildingComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return runtimes;
                }
            }
        }
    }
}
