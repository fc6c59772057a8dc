/*
 * Clears the ApplyAuraComponent marker. The query selects every entity holding ApplyAuraComponent.
 * For each matched chunk, LambdaJob records one RemoveComponent command per entity into an
 * EntityCommandBuffer, so the removal takes effect when that buffer plays back rather than during
 * iteration. The buffer reaches the job through EcbDisplayClass, which ScheduleTimeInitialize
 * copies in. OnCreateForCompiler sets up the query, the plain and Burst-compiled run delegates and
 * a profiler marker once, at creation.
 */
using System.Runtime.CompilerServices;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
 public partial class ApplyAuraSystem : MainThreadSystemBase
	{
		/// <summary>
		/// Read-only query over ApplyAuraComponent, filled by GetEntityQueryInternal.
		/// </summary>
		EntityQuery query;
		ProfilerMarker profilerMarker;
		
		protected override unsafe void OnCreateForCompiler()
		{
			base.OnCreateForCompiler();
			query = GetEntityQueryInternal(this);
			// The plain delegate is stored first because the Burst version is built from it;
			// swapping these two lines would pass a null field to BurstCompile on first creation.
			LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst = LambdaJob.RunWithoutJobSystem;
			LambdaJob.s_RunWithoutJobSystemDelegateFieldBurst = InternalCompilerInterface.BurstCompile(LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst);
			profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
		}

		public static EntityQuery GetEntityQueryInternal(ComponentSystemBase componentSystem)
		{
			 // Read-only access is enough here because the job never writes the component
			 // directly; its only change is a queued removal.
			 EntityQueryDesc[] queryDesc = new EntityQueryDesc[] { new EntityQueryDesc{All = new ComponentType[]{ComponentType.ReadOnly<ApplyAuraComponent>()}}};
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

		[global::Unity.Burst.NoAliasAttribute]
		[global::Unity.Burst.BurstCompileAttribute]
		[global::Unity.Entities.DOTSCompilerGeneratedAttribute]
		private partial struct LambdaJob: global::Unity.Entities.IJobChunk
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
				// Only queued here, so the chunk being iterated does not change archetype
				// mid-loop; the entity keeps the component until playback.
				ecb.RemoveComponent<ApplyAuraComponent>(entity);
			}

			public void ReadFromDisplayClass(ref EcbDisplayClass displayClass)
			{
				ecb = displayClass.ecb;
			}

			public void WriteToDisplayClass(ref ApplyAuraSystem.EcbDisplayClass displayClass)
			{
				displayClass.ecb = ecb;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void IterateEntities(ref ArchetypeChunk chunk, [global::Unity.Burst.NoAliasAttribute] ref LambdaJob.LambdaParameterValueProviders.Runtimes runtimes)
			{
				// Visits indices 0 to Count-1; a chunk of 3 entities records 3 removals, and an
				// empty chunk records none.
				int count = chunk.Count;
				for (int i = 0; i < count; i++)
				{
					OriginalLambdaBody(runtimes.runtime_entity.For(i));
				}
			}

			public void ScheduleTimeInitialize(ApplyAuraSystem componentSystem, ref EcbDisplayClass displayClass)
			{
				// Both steps must happen before the job runs; without ReadFromDisplayClass the
				// job's ecb would stay default.
				_lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
				ReadFromDisplayClass(ref displayClass);
			}

			private struct LambdaParameterValueProviders
			{
				[global::Unity.Burst.NoAliasAttribute]
				[global::Unity.Collections.ReadOnlyAttribute]
				private global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;

				public void ScheduleTimeInitialize(ApplyAuraSystem componentSystem)
				{
					forParameter_entity.ScheduleTimeInitialize( componentSystem, true);
				}

				public Runtimes PrepareToExecuteOnEntitiesInMethod(ref ArchetypeChunk p0, int p1, int p2)
				{
					var result = default(Runtimes);

					// Only the entity provider is prepared; p1 and p2 are not used.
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
