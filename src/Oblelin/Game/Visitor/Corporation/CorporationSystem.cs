/*
 * Tracks corporation level and experience as ECS data. When the system is created it calls
 * CreateEntity on each corporation config in the object database. Experience is granted by
 * attaching a CorporationAddExpComponent to a corporation entity. A per-entity lambda job over the
 * matching query adds that experience, raises the level each time a threshold is crossed, and
 * removes the add component so each grant applies once. GetCorpLevel reads a corporation's current
 * level by config.
 */
using System;
using System.Runtime.InteropServices;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Scripting;
using Debug = System.Diagnostics.Debug;
using Oblelin.Engine;
using Game.Corporation;


namespace Oblelin.Game.Visitor.Corporation
{
    /// <summary>
    /// 公司升级系统
    /// </summary>
    public partial class CorporationSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Matches entities that hold both a CorporationComponent and a pending
        /// CorporationAddExpComponent; this is the set the per-entity pass walks.
        /// </summary>
        private EntityQuery addExperienceQuery;
        private Unity.Profiling.ProfilerMarker onUpdateMarker;

        protected override void OnCreate()
        {
            base.OnCreate();
            GenerateAllCorporationEntities();
        }

        public uint GetCorpLevel(Oblelin.Engine.Database.ConfigId configId)
        {
            // Looks up the entities for the config and reads the first one, so at least one entity
            // must exist for configId or the indexing fails.
            var entities = Oblelin.Engine.GeneralECS.Common.ECS.GetEntitiesByConfig(configId, Allocator.Temp);
            var corp = base.EntityManager.GetComponentData<global::Game.Corporation.CorporationComponent>(entities[0]);
            return corp.Level;
        }

        private void GenerateAllCorporationEntities()
        {
            // Called from OnCreate, so the corporation entities are made when the system is
            // created.
            var allCorporations = Oblelin.Engine.SingletonScriptableObject<Engine.Database.ObjectDatabase>.Instance.
            GetObjectsList<CorporationConfig>(null, null);

            foreach (var singleCorporation in allCorporations)
            {
                singleCorporation.CreateEntity();
            }
        }
        //计算经验
        private void OnGainCorporationExperience(ulong exp, Entity corp)
        {
            // The threshold for the next level is level^ExpCalFactorY × ExpCalFactorX, with the
            // power truncated to a whole number. When stored plus incoming experience reaches it,
            // the level rises by one, stored experience resets, and the remainder is fed back in
            // recursively, so one large grant can cross several levels. Example: level 2 with Y=2
            // and X=10 needs 40. Stored 30 plus 25 gained gives 55, so the result is level 3 with
            // 0 stored and 15 re-applied. Level 3 needs 90, so it ends at level 3 with 15.
            var config = ECS.GetConfig<CorporationConfig>(corp);

            var experience = ECS.EntityManager.GetComponentData<global::Game.Corporation.CorporationComponent>(corp).Experience;
            var level = ECS.EntityManager.GetComponentData<global::Game.Corporation.CorporationComponent>(corp).Level;

            var totalExp = experience + exp;
            var requiredExp = (ulong)Math.Pow(level, config.CorpInfo.ExpCalFactorY) * (ulong)config.CorpInfo.ExpCalFactorX;
            if (totalExp >= requiredExp)
            {

                // A new component is written with Level and Experience set explicitly; any other
                // field it has takes its default value.
                EntityManager.SetComponentData(corp, new global::Game.Corporation.CorporationComponent { Level = level + 1, Experience = 0 });
                OnGainCorporationExperience(totalExp - requiredExp, corp);
            }
            else
            {
                // Below the threshold at level 100 or more, the level is clamped to 100 and the
                // incoming experience is dropped, keeping only what was already stored.
                if (level >= 100)
                {
                    level = 100;
                    exp = 0;
                }
                EntityManager.SetComponentData(corp, new global::Game.Corporation.CorporationComponent { Level = level, Experience = exp + experience });
            }
        }

        /// <summary>
        /// Applies the pending grant, then removes the add component. The entity then leaves the
        /// query, so the grant is not applied again on a later pass.
        /// </summary>
        private void ProcessAddExperience(Entity entity, ref global::Game.Corporation.CorporationComponent corpComponent, in CorporationAddExpComponent corporationAddExpComponent)
        {
            OnGainCorporationExperience(corporationAddExpComponent.Experience, entity);
            ECS.EntityManager.RemoveComponent<CorporationAddExpComponent>(entity);
        }

        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            // Builds the query the lambda job iterates and a profiler marker for the update.
            addExperienceQuery = GetAddExperienceQuery(this);
            onUpdateMarker = new Unity.Profiling.ProfilerMarker("OnUpdate_LambdaJob0");
        }

        public static EntityQuery GetAddExperienceQuery(ComponentSystemBase componentSystem)
        {
            // CorporationComponent is read-write because its value may change; the add component
            // is read-only because it is only read before being removed.
            EntityQuery query = componentSystem.GetEntityQuery(new EntityQueryDesc[1]
            {
            new EntityQueryDesc()
            {
                All = new []{
                    ComponentType.ReadWrite<global::Game.Corporation.CorporationComponent>(),
                    ComponentType.ReadOnly<CorporationAddExpComponent>()
                      },
            },
            });
            return query;
        }

        [DOTSCompilerGenerated]
        private partial struct GainExperienceLambdaJob
        {
            public CorporationSystem hostInstance;
            private LambdaParameterValueProviders _lambdaParameterValueProviders;
            /// <summary>
            /// Body run for each matching entity. It forwards to the host system, whose
            /// EntityManager calls, including the component removal, are structural changes.
            /// </summary>
            public void OriginalLambdaBody(Entity entity, ref global::Game.Corporation.CorporationComponent corpComponent, [In] ref CorporationAddExpComponent corporationAddExpComponent)
            {
                hostInstance.ProcessAddExperience(entity, ref corpComponent, in corporationAddExpComponent);
            }

            [Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestriction]
            unsafe LambdaParameterValueProviders.Runtimes* _runtimes;
            public static unsafe Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = PerformLambda;
            /// <summary>
            /// Per-entity entry point. It resolves the entity and copies of both components from
            /// the runtimes, runs the body, then writes the CorporationComponent back to the
            /// entity. The add component is read-only and is not written back.
            /// </summary>
            public static unsafe void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
            {
                ref LambdaParameterValueProviders.Runtimes runtimes = ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                Entity runtime_entity = runtimes.runtime_entity.For(entity);
                global::Game.Corporation.CorporationComponent corpComponent_ROCopy;
                global::Game.Corporation.CorporationComponent runtime_corpComponent = runtimes.runtime_corpComponent.For(entity, out corpComponent_ROCopy);
                CorporationAddExpComponent corporationAddExpComponent_ROCopy;
                CorporationAddExpComponent runtime_corporationAddExpComponent = runtimes.runtime_corporationAddExpComponent.For(entity, out corporationAddExpComponent_ROCopy);

                Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<CorporationSystem.GainExperienceLambdaJob>(jobStructPtr).OriginalLambdaBody(runtime_entity, ref runtime_corpComponent, ref runtime_corporationAddExpComponent);
                runtimes.runtime_corpComponent.WriteBack(entity, ref runtime_corpComponent, ref corpComponent_ROCopy);
            }
            public void ScheduleTimeInitialize(CorporationSystem componentSystem)
            {
                // Stores the system so the body can call its private ProcessAddExperience.
                hostInstance = componentSystem;
            }

            private struct LambdaParameterValueProviders
            {
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<global::Game.Corporation.CorporationComponent> forParameter_corpComponent;
                [ReadOnly]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<CorporationAddExpComponent> forParameter_corporationAddExpComponent;

                /// <summary>
                /// The boolean marks each provider read-only: true for the entity and the add
                /// component, false for the CorporationComponent.
                /// </summary>
                public void ScheduleTimeInitialize(CorporationSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_corpComponent.ScheduleTimeInitialize(componentSystem, false);
                    forParameter_corporationAddExpComponent.ScheduleTimeInitialize(componentSystem, true);
                }

                /// <summary>
                /// Prepares each parameter provider to iterate the query while structural changes
                /// are allowed, and returns them bundled for PerformLambda.
                /// </summary>
                public Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
                {
                    Runtimes runtimes = default(Runtimes);
                    runtimes._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_corpComponent = forParameter_corpComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    runtimes.runtime_corporationAddExpComponent = forParameter_corporationAddExpComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return runtimes;
                }

                public struct Runtimes
                {
                    public Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<global::Game.Corporation.CorporationComponent>.StructuralChangeRuntime runtime_corpComponent;
                    public Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<CorporationAddExpComponent>.StructuralChangeRuntime runtime_corporationAddExpComponent;
                }
            }
        }
    }


}
