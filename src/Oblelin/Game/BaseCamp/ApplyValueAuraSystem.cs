/*
 * Flags every entity that has AccumulatedValueComponent for value recalculation while an aura is
 * pending. OnCreate gates updates on some entity holding ApplyAuraComponent. For each matching
 * chunk, LambdaJob records one AddComponent<RecalculateValueComponent> per entity into an
 * EntityCommandBuffer taken from EcbDisplayClass. The commands take effect at playback, not during
 * iteration. OnCreateForCompiler builds the job query and both the plain and the Burst-compiled
 * run delegates.
 */
using System.Runtime.CompilerServices;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public partial class ApplyValueAuraSystem : MainThreadSystemBase
    {
		EntityQuery query;
		ProfilerMarker profilerMarker;
		
		protected override void OnCreate()
		{
			base.OnCreate();
			
			// Built through EntityManager rather than GetEntityQuery, so this query is not one of
			// the system's own queries; RequireForUpdate still stops updates while it matches
			// nothing.
			RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<ApplyAuraComponent>()));
		}

		protected override unsafe void OnCreateForCompiler()
		{
			base.OnCreateForCompiler();
			query = GetEntityQueryInternal(this);
			// The plain delegate is assigned before the Burst one because BurstCompile reads this
			// field; reversing the two lines would pass null on first creation.
			LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst = LambdaJob.RunWithoutJobSystem;
			LambdaJob.s_RunWithoutJobSystemDelegateFieldBurst = InternalCompilerInterface.BurstCompile(LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst);
			profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
		}

		public static EntityQuery GetEntityQueryInternal(ComponentSystemBase componentSystem)
		{
			EntityQueryDesc[] queryDesc = new EntityQueryDesc[] { new EntityQueryDesc
             {
                 // Every holder of AccumulatedValueComponent is flagged, not only the entities
                 // near the new aura.
                 All = new ComponentType[] { ComponentType.ReadOnly<AccumulatedValueComponent>() }
             }};
			var entityQuery = componentSystem.GetEntityQuery(queryDesc);
			return entityQuery;
		}

		[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
		private struct EcbDisplayClass
		{
			/// <summary>
			/// Carries the command buffer into the job; ReadFromDisplayClass copies it into
			/// LambdaJob.ecb.
			/// </summary>
			public EntityCommandBuffer ecb;

			internal void InvalidCodeGenLambda(Entity entity)
			{
				// Always throws, so any direct call fails at once.
				LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
			}
		}

		[global::Unity.Burst.BurstCompileAttribute]
		[global::Unity.Entities.DOTSCompilerGeneratedAttribute]
		[global::Unity.Burst.NoAliasAttribute]
		private partial struct LambdaJob : global::Unity.Entities.IJobChunk
		{
			public EntityCommandBuffer ecb;

			private LambdaJob.LambdaParameterValueProviders _lambdaParameterValueProviders;
			[global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
			private unsafe LambdaJob.LambdaParameterValueProviders.Runtimes* _runtimes;
			internal static InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldNoBurst;
			internal static InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldBurst;

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal void OriginalLambdaBody(Entity entity)
			{
				// Queued rather than applied, so archetypes stay fixed while the chunk loop is
				// running.
				ecb.AddComponent<RecalculateValueComponent>(entity);
			}

			public void ReadFromDisplayClass(ref EcbDisplayClass displayClass)
			{
				ecb = displayClass.ecb;
			}

			public void WriteToDisplayClass(ref ApplyValueAuraSystem.EcbDisplayClass displayClass)
			{
				displayClass.ecb = ecb;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void IterateEntities(ref ArchetypeChunk chunk, [global::Unity.Burst.NoAliasAttribute] ref LambdaJob.LambdaParameterValueProviders.Runtimes runtimes)
			{
				int count = chunk.Count;
				// Runs from 0 to Count-1: a chunk of 5 entities yields 5 queued additions, and a
				// chunk of 0 yields none.
				for (int i = 0; i < count; i++)
				{
					OriginalLambdaBody(runtimes.runtime_entity.For(i));
				}
			}

			public void ScheduleTimeInitialize(ApplyValueAuraSystem componentSystem, ref EcbDisplayClass displayClass)
			{
				// The entity provider is initialised before the buffer is copied; both are needed
				// before the job executes.
				_lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
				ReadFromDisplayClass(ref displayClass);
			}

			private struct LambdaParameterValueProviders
			{
				[global::Unity.Burst.NoAliasAttribute]
				[global::Unity.Collections.ReadOnlyAttribute]
				private global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;

				public void ScheduleTimeInitialize(ApplyValueAuraSystem componentSystem)
				{
					forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
				}

				public Runtimes PrepareToExecuteOnEntitiesInMethod(ref ArchetypeChunk p0, int p1, int p2)
				{
					var result = default(Runtimes);

					// Only the entity runtime is prepared; p1 and p2 are unused.
					result.runtime_entity        = forParameter_entity.PrepareToExecuteOnEntitiesIn(ref p0);

					return result;
				}
				
				[global::Unity.Burst.NoAliasAttribute]
				public struct Runtimes
				{
					[global::Unity.Burst.NoAliasAttribute]
					public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.Runtime runtime_entity;
				}
			}
		}
	}
}
