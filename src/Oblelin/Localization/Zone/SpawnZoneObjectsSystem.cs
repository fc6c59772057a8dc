/*
 * Spawns the objects listed for a zone once that zone is current. The query picks entities that
 * have CurrentZoneComponent and ZoneComponent but do not yet have ZoneObjectsSpawnedComponent. For
 * each such entity, the lambda struct reads the entity and its shared ZoneComponent and passes
 * them to ExecuteStructuralChangesAction on the system. That method looks the zone up in the
 * ObjectDatabase and creates one entity per listed ZoneObject. Each new entity gets placement
 * data, is announced on EventBus and then receives SpawnComponent. Finally the zone entity is
 * marked as spawned, which removes it from the query, so each zone entity is handled once.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Unity.Entities;
using Unity.Profiling;

namespace Oblelin.Localization.Zone
{
    public partial class SpawnZoneObjectsSystem : SystemBase
    {
        EntityQuery _query;
        ProfilerMarker _profilerMarker;


        /// <summary>
        /// Builds the query once at creation and creates a profiler marker named for the update
        /// lambda.
        /// </summary>
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            _query = GetEntityQuery(this);
            _profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
        }

        private void ExecuteStructuralChangesAction(Entity entity, ZoneComponent zoneComponent)
        {
            // The zone asset is found by the id stored in ZoneComponent. A zone without
            // ZoneObjectsComponent spawns nothing but is still marked below.
            if (SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Engine.ZoneManagement.Zone>(zoneComponent.Zone).TryGetComponent<ZoneObjectsComponent>(out ZoneObjectsComponent zoneObjectsComponent))
            {
                foreach (ZoneObject _zoneObject in zoneObjectsComponent.Objects)
                {
                    var createdEntity = _zoneObject.Config.CreateEntity();

                    // Placement and identity travel on CreatedZoneObjectComponent: position,
                    // rotation, reference id and the id of the zone that spawned the entity.
                    EntityManager.AddComponentData(createdEntity, new CreatedZoneObjectComponent()
                    {
                        Position = _zoneObject.Position,
                        Rotation = _zoneObject.Rotation,
                        ReferenceId = _zoneObject.ReferenceId,
                        ZoneId = zoneComponent.Zone
                    });

                    // Listeners receive the source ZoneObject and the new entity before
                    // SpawnComponent is added. At that moment the entity has
                    // CreatedZoneObjectComponent but not SpawnComponent.
                    EventBus.Dispatch(ZoneObjectsSpawnSystemEvents.ENTITY_CREATED, (_zoneObject, createdEntity));

                    EntityManager.AddComponent<SpawnComponent>(createdEntity);
                }
            }

            // Runs even when nothing was spawned. Without this marker the zone entity would match
            // the query again on later passes and spawn its objects again.
            EntityManager.AddComponent<ZoneObjectsSpawnedComponent>(entity);
        }

        /// <summary>
        /// Static, so any system can build the same query description. The None clause is what
        /// limits each zone entity to a single pass.
        /// </summary>
        public static EntityQuery GetEntityQuery(ComponentSystemBase componentSystem)
        {
            return componentSystem.GetEntityQuery(new EntityQueryDesc[1] {
                new EntityQueryDesc() {
                    All = new ComponentType[2] { ComponentType.ReadOnly<CurrentZoneComponent>(), ComponentType.ReadOnly<ZoneComponent>() },
                    None = new ComponentType[1] { ComponentType.ReadWrite<ZoneObjectsSpawnedComponent>() }
                }
            });
        }

        [DOTSCompilerGenerated]
        partial struct SpawnZoneObjectsSystem_StructuralChangesLambdaJob_e5944ba389704db69f599ca952b63e24
        {
            public SpawnZoneObjectsSystem hostInstance;
            LambdaParameterValueProviders _lambdaParameterValueProviders;
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestriction]
            unsafe LambdaParameterValueProviders.Runtimes* _runtimes;

            /// <summary>
            /// Forwards to the system instance set in ScheduleTimeInitialize, so hostInstance must
            /// be assigned before the lambda runs.
            /// </summary>
            public void OriginalLambdaBody(Entity entity, ZoneComponent zoneComponent)
            {
                hostInstance.ExecuteStructuralChangesAction(entity, zoneComponent);
            }

            public static unsafe global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;
            /// <summary>
            /// Called once per entity. It reinterprets the raw pointers as this struct and its
            /// Runtimes, reads the entity and its ZoneComponent through the prepared providers, and
            /// then calls the lambda body.
            /// </summary>
            public static unsafe void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
            {
                ref var runtimes = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                var runtime_0_param_1 = runtimes.runtime_entity;
                var runtime_1_param_2 = runtimes.runtime_zoneComponent;

                ref var jobData = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<SpawnZoneObjectsSystem_StructuralChangesLambdaJob_e5944ba389704db69f599ca952b63e24>(jobStructPtr);

                var this_Entity = runtime_0_param_1.For(entity);
                var this_ZoneComponent = runtime_1_param_2.For(entity);
                jobData.OriginalLambdaBody(this_Entity, this_ZoneComponent);
            }


            public void ScheduleTimeInitialize(SpawnZoneObjectsSystem componentSystem)
            {
                hostInstance = componentSystem;
            }

            struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnly]
                global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_ISharedComponentData<ZoneComponent> forParameter_zoneComponent;

                public void ScheduleTimeInitialize(SpawnZoneObjectsSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_zoneComponent.ScheduleTimeInitialize(componentSystem, false);
                }
                /// <summary>
                /// Prepares the entity provider and both parameter runtimes against the given
                /// system and query. PerformLambda then reads each entity's values through the
                /// returned Runtimes.
                /// </summary>
                public Runtimes PrepareToExecuteWithStructuralChanges(global::Unity.Entities.ComponentSystemBase p0, EntityQuery p1)
                {
                    Runtimes runtimes;
                    runtimes = new Runtimes();

                    runtimes._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_zoneComponent = forParameter_zoneComponent.PrepareToExecuteWithStructuralChanges(p0, p1);

                    return runtimes;
                }

                public struct Runtimes
                {
                    public global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_ISharedComponentData<ZoneComponent>.StructuralChangeRuntime runtime_zoneComponent;
                }
            }
        }
    }
}
