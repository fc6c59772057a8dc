/*
 * Flags entities that carry QualityProviderBufferElement for a quality-list rebuild. For each
 * matching chunk, LambdaJob records one AddComponent<RecalculateQualityListComponent> command per
 * entity into an EntityCommandBuffer received through EcbDisplayClass. OnCreate lets the system
 * update only while some entity still has ApplyAuraComponent, the marker that ApplyAuraSystem
 * removes. Unlike the other two aura systems, only the non-Burst run delegate is set up.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public partial class ApplyQualityAuraSystem : MainThreadSystemBase
    {
		EntityQuery query;
		ProfilerMarker profilerMarker;
		
		protected override void OnCreate()
		{
			base.OnCreate();
			
			// RequireForUpdate skips the update whenever no entity has ApplyAuraComponent; this
			// gate query is separate from the one the job iterates.
			RequireForUpdate(GetEntityQuery(new ComponentType[] { ComponentType.ReadOnly<ApplyAuraComponent>() }));
		}

		protected override unsafe void OnCreateForCompiler()
		{
			base.OnCreateForCompiler();
			query = GetEntityQueryInternal(this);
			// No Burst-compiled delegate is made, matching LambdaJob, which has no BurstCompile
			// attribute.
			LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst = LambdaJob.RunWithoutJobSystem;
			profilerMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
		}

		public static EntityQuery GetEntityQueryInternal(ComponentSystemBase componentSystem)
		{
			EntityQueryDesc[] queryDesc = new EntityQueryDesc[] { new EntityQueryDesc
             {
                 // The buffer type only filters entities; the job never reads its elements.
                 All = new ComponentType[] { ComponentType.ReadOnly<QualityProviderBufferElement>() }
             }};
			var entityQuery = componentSystem.GetEntityQuery(queryDesc);
			return entityQuery;
		}

		[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
		private struct EcbDisplayClass
		{
			public EntityCommandBuffer ecb;

			internal void InvalidCodeGenLambda(Entity entity)
			{
				// Always throws, so any direct call fails at once.
				LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
			}
		}

		[global::Unity.Entities.DOTSCompilerGeneratedAttribute]
		private partial struct LambdaJob : global::Unity.Entities.IJobChunk
		{
			public EntityCommandBuffer ecb;

			private LambdaJob.LambdaParameterValueProviders _lambdaParameterValueProviders;
			[global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
			private unsafe LambdaJob.LambdaParameterValueProviders.Runtimes* _runtimes;
			internal static InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldNoBurst;

			internal void OriginalLambdaBody(Entity entity)
			{
				// Deferred through the buffer so the chunk is not restructured while its entities
				// are still being visited.
				ecb.AddComponent<RecalculateQualityListComponent>(entity);
			}

			public void ReadFromDisplayClass(ref EcbDisplayClass displayClass)
			{
				ecb = displayClass.ecb;
			}

			public void WriteToDisplayClass(ref ApplyQualityAuraSystem.EcbDisplayClass displayClass)
			{
				displayClass.ecb = ecb;
			}
			
			private void IterateEntities(ref ArchetypeChunk chunk, ref LambdaJob.LambdaParameterValueProviders.Runtimes runtimes)
			{
				int count = chunk.Count;
				// One command per entity: a chunk of 4 providers queues 4 additions, and an empty
				// chunk queues none.
				for (int i = 0; i < count; i++)
				{
					OriginalLambdaBody(runtimes.runtime_entity.For(i));
				}
			}

			public void ScheduleTimeInitialize(ApplyQualityAuraSystem componentSystem, ref EcbDisplayClass displayClass)
			{
				// The provider setup and the buffer copy must both happen before the job runs, or
				// ecb stays default.
				_lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
				ReadFromDisplayClass(ref displayClass);
			}

			private struct LambdaParameterValueProviders
			{
				[global::Unity.Collections.ReadOnlyAttribute]
				private global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;

				public void ScheduleTimeInitialize(ApplyQualityAuraSystem componentSystem)
				{
					forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
				}

				public Runtimes PrepareToExecuteOnEntitiesInMethod(ref ArchetypeChunk p0, int p1, int p2)
				{
					var result = default(Runtimes);

					// p1 and p2 are ignored; only the entity runtime is filled in.
					result.runtime_entity = forParameter_entity.PrepareToExecuteOnEntitiesIn(ref p0);

					return result;
				}

				public struct Runtimes
				{
					public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.Runtime runtime_entity;
				}
			}
		}
	}
}
