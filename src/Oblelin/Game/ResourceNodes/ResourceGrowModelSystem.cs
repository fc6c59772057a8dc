/*
 * Keeps each resource node's model switcher in step with its growth state. Two chunk jobs run over
 * entities that have a UnityInstanceComponent and a ResourceStageModelSwitcher. The first passes
 * GrowStageComponent.Stage to SetStage, and the second calls SetStumpStage on nodes carrying
 * StumpStageComponent. Both queries have a change filter, so a chunk is visited only when its grow
 * or stump component was written since this system last ran, and then every entity in that chunk
 * is refreshed. OnCreateForCompiler builds the queries, static run delegates and profiler markers
 * that the two jobs use.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Entities.CodeGeneratedJobForEach;
using Unity.Jobs;
using Unity.Profiling;

namespace Oblelin.Game.ResourceNodes
{
	public partial class ResourceGrowModelSystem : SystemBase
	{
		private EntityQuery m_growStageQuery;

		private ProfilerMarker m_growStageMarker;

		private EntityQuery m_stumpStageQuery;

		private ProfilerMarker m_stumpStageMarker;

		public ResourceGrowModelSystem()
		{
		}

		/// <summary>
		/// Calls the base first, then fills the query, static delegate and marker for the grow pass
		/// and then for the stump pass; the two passes share nothing. The delegates go into static
		/// fields, so every instance of this system stores the same value there.
		/// </summary>
		protected unsafe override void OnCreateForCompiler()
		{
			base.OnCreateForCompiler();
			this.m_growStageQuery = ResourceGrowModelSystem.CreateGrowStageQuery(this);
			ResourceGrowModelSystem.GrowStageModelJob.s_RunWithoutJobSystemDelegateFieldNoBurst = new InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate(ResourceGrowModelSystem.GrowStageModelJob.RunWithoutJobSystem);
			this.m_growStageMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
			this.m_stumpStageQuery = ResourceGrowModelSystem.CreateStumpStageQuery(this);
			ResourceGrowModelSystem.StumpStageModelJob.s_RunWithoutJobSystemDelegateFieldNoBurst = new InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate(ResourceGrowModelSystem.StumpStageModelJob.RunWithoutJobSystem);
			this.m_stumpStageMarker = new ProfilerMarker("OnUpdate_LambdaJob1");
		}

		/// <summary>
		/// An entity must have all three components. The switcher is requested read-write because
		/// SetStage changes it; the other two are only read. The change filter works per chunk: if
		/// one entity's GrowStageComponent is written, every entity in that chunk passes the filter
		/// on the next update. ReadWrite in the filter list only names the type and grants no
		/// access.
		/// </summary>
		public static EntityQuery CreateGrowStageQuery(ComponentSystemBase componentSystem)
		{
			EntityQueryDesc[] array = new EntityQueryDesc[1];
			EntityQueryDesc entityQueryDesc = new EntityQueryDesc();
			array[0] = entityQueryDesc;
			entityQueryDesc.All = new ComponentType[]
			{
				ComponentType.ReadOnly<UnityInstanceComponent>(),
				ComponentType.ReadWrite<ResourceStageModelSwitcher>(),
				ComponentType.ReadOnly<GrowStageComponent>()
			};
			EntityQuery entityQuery = componentSystem.GetEntityQuery(array);
			entityQuery.SetChangedVersionFilter(new ComponentType[]
			{
				ComponentType.ReadWrite<GrowStageComponent>()
			});
			return entityQuery;
		}

		/// <summary>
		/// Same shape as CreateGrowStageQuery, with StumpStageComponent taking the place of
		/// GrowStageComponent in both the required set and the change filter.
		/// </summary>
		public static EntityQuery CreateStumpStageQuery(ComponentSystemBase componentSystem)
		{
			EntityQueryDesc[] array = new EntityQueryDesc[1];
			EntityQueryDesc entityQueryDesc = new EntityQueryDesc();
			array[0] = entityQueryDesc;
			entityQueryDesc.All = new ComponentType[]
			{
				ComponentType.ReadOnly<StumpStageComponent>(),
				ComponentType.ReadOnly<UnityInstanceComponent>(),
				ComponentType.ReadWrite<ResourceStageModelSwitcher>()
			};
			EntityQuery entityQuery = componentSystem.GetEntityQuery(array);
			entityQuery.SetChangedVersionFilter(new ComponentType[]
			{
				ComponentType.ReadWrite<StumpStageComponent>()
			});
			return entityQuery;
		}

		/// <summary>
		/// Holds the lambda signatures for both jobs; its two methods throw if called, and the
		/// bodies that actually run are the jobs' OriginalLambdaBody methods.
		/// </summary>
		[Serializable]
		private sealed class LambdaDisplayClass
		{
			public static readonly ResourceGrowModelSystem.LambdaDisplayClass Instance = new ResourceGrowModelSystem.LambdaDisplayClass();

			public static Unity.Entities.UniversalDelegates.VVI<Entity, ResourceStageModelSwitcher, GrowStageComponent> GrowStageLambdaDelegate;

			public static Unity.Entities.UniversalDelegates.VV<Entity, ResourceStageModelSwitcher> StumpStageLambdaDelegate;

			internal void UpdateGrowStageModel(Entity entity, ResourceStageModelSwitcher modelSwitcher, in GrowStageComponent growStageComponent)
			{
				LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
			}

			internal void UpdateStumpStageModel(Entity entity, ResourceStageModelSwitcher modelSwitcher)
			{
				LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
			}
		}

		[DOTSCompilerGenerated]
		private partial struct GrowStageModelJob : IJobChunk
		{
			/// <summary>
			/// Accessors bound at schedule time; IterateEntities reads through a Runtimes value
			/// built for one chunk.
			/// </summary>
			private ResourceGrowModelSystem.GrowStageModelJob.LambdaParameterValueProviders _lambdaParameterValueProviders;

			/// <summary>
			/// NativeDisableUnsafePtrRestriction lets the job safety checks accept this raw pointer
			/// field inside a job struct.
			/// </summary>
			[NativeDisableUnsafePtrRestriction]
			private unsafe ResourceGrowModelSystem.GrowStageModelJob.LambdaParameterValueProviders.Runtimes* _runtimes;

			/// <summary>
			/// ResourceStageModelSwitcher is a managed component and so a class object, which means
			/// SetStage acts on the stored switcher itself and needs no write back.
			/// </summary>
			internal void OriginalLambdaBody(Entity entity, ResourceStageModelSwitcher modelSwitcher, in GrowStageComponent growStageComponent)
			{
				modelSwitcher.SetStage(growStageComponent.Stage);
			}

			/// <summary>
			/// Visits indexes 0 to chunk.Count - 1 and reads the entity, switcher and grow
			/// component at the same index, so all three belong to one entity; a chunk of 3 gives
			/// indexes 0, 1 and 2, and an empty chunk runs no iterations.
			/// </summary>
			private void IterateEntities(ref ArchetypeChunk chunk, ref ResourceGrowModelSystem.GrowStageModelJob.LambdaParameterValueProviders.Runtimes runtimes)
			{
				int count = chunk.Count;
				for (int i = 0; i < count; i++)
				{
					this.OriginalLambdaBody(runtimes.runtime_entity.For(i), runtimes.runtime_modelSwitcher.For(i), runtimes.runtime_growStageComponent.For(i));
				}
			}

			/// <summary>
			/// Forwards to the providers so they are bound to this system before the job runs.
			/// </summary>
			public void ScheduleTimeInitialize(ResourceGrowModelSystem componentSystem)
			{
				this._lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
			}

			/// <summary>
			/// Holds the RunWithoutJobSystem entry point set in OnCreateForCompiler; being static,
			/// it is shared by every instance.
			/// </summary>
			internal static InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldNoBurst;

			private struct LambdaParameterValueProviders
			{
				/// <summary>
				/// The second argument is the read-only flag: true for the entity and grow
				/// component, false for the switcher, matching the access asked for in
				/// CreateGrowStageQuery.
				/// </summary>
				public void ScheduleTimeInitialize(ResourceGrowModelSystem componentSystem)
				{
					this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
					this.forParameter_modelSwitcher.ScheduleTimeInitialize(componentSystem, false);
					this.forParameter_growStageComponent.ScheduleTimeInitialize(componentSystem, true);
				}

				/// <summary>
				/// Builds accessors for this one chunk; a new Runtimes is needed per chunk because
				/// its accessors index into that chunk's data.
				/// </summary>
				public ResourceGrowModelSystem.GrowStageModelJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteOnEntitiesInMethod(ref ArchetypeChunk chunk, int runtimeStartIndex, int runtimeEndIndex)
				{
					return new ResourceGrowModelSystem.GrowStageModelJob.LambdaParameterValueProviders.Runtimes
					{
						runtime_entity = this.forParameter_entity.PrepareToExecuteOnEntitiesIn(ref chunk),
						runtime_modelSwitcher = this.forParameter_modelSwitcher.PrepareToExecuteOnEntitiesIn(ref chunk),
						runtime_growStageComponent = this.forParameter_growStageComponent.PrepareToExecuteOnEntitiesIn(ref chunk)
					};
				}

				[ReadOnly]
				private LambdaParameterValueProvider_Entity forParameter_entity;

				private LambdaParameterValueProvider_ManagedComponentData<ResourceStageModelSwitcher> forParameter_modelSwitcher;

				[ReadOnly]
				private LambdaParameterValueProvider_IComponentData<GrowStageComponent> forParameter_growStageComponent;

				/// <summary>
				/// Per-chunk accessors; the same index in each refers to the same entity.
				/// </summary>
				public struct Runtimes
				{
					public LambdaParameterValueProvider_Entity.Runtime runtime_entity;

					public LambdaParameterValueProvider_ManagedComponentData<ResourceStageModelSwitcher>.Runtime runtime_modelSwitcher;

					public LambdaParameterValueProvider_IComponentData<GrowStageComponent>.Runtime runtime_growStageComponent;
				}
			}
		}

		[DOTSCompilerGenerated]
		private partial struct StumpStageModelJob : IJobChunk
		{
			private ResourceGrowModelSystem.StumpStageModelJob.LambdaParameterValueProviders _lambdaParameterValueProviders;

			[NativeDisableUnsafePtrRestriction]
			private unsafe ResourceGrowModelSystem.StumpStageModelJob.LambdaParameterValueProviders.Runtimes* _runtimes;

			/// <summary>
			/// No stage value is needed: StumpStageComponent only selects which entities this job
			/// visits.
			/// </summary>
			internal void OriginalLambdaBody(Entity entity, ResourceStageModelSwitcher modelSwitcher)
			{
				modelSwitcher.SetStumpStage();
			}

			/// <summary>
			/// Same per-index loop as GrowStageModelJob.IterateEntities, over the entity and
			/// switcher only.
			/// </summary>
			private void IterateEntities(ref ArchetypeChunk chunk, ref ResourceGrowModelSystem.StumpStageModelJob.LambdaParameterValueProviders.Runtimes runtimes)
			{
				int count = chunk.Count;
				for (int i = 0; i < count; i++)
				{
					this.OriginalLambdaBody(runtimes.runtime_entity.For(i), runtimes.runtime_modelSwitcher.For(i));
				}
			}

			public void ScheduleTimeInitialize(ResourceGrowModelSystem componentSystem)
			{
				this._lambdaParameterValueProviders.ScheduleTimeInitialize(componentSystem);
			}

			internal static InternalCompilerInterface.JobChunkRunWithoutJobSystemDelegate s_RunWithoutJobSystemDelegateFieldNoBurst;

			private struct LambdaParameterValueProviders
			{
				/// <summary>
				/// Entity read-only, switcher read-write; StumpStageComponent has no provider
				/// because the lambda never reads it, it only narrows the query.
				/// </summary>
				public void ScheduleTimeInitialize(ResourceGrowModelSystem componentSystem)
				{
					this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
					this.forParameter_modelSwitcher.ScheduleTimeInitialize(componentSystem, false);
				}

				public ResourceGrowModelSystem.StumpStageModelJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteOnEntitiesInMethod(ref ArchetypeChunk chunk, int runtimeStartIndex, int runtimeEndIndex)
				{
					return new ResourceGrowModelSystem.StumpStageModelJob.LambdaParameterValueProviders.Runtimes
					{
						runtime_entity = this.forParameter_entity.PrepareToExecuteOnEntitiesIn(ref chunk),
						runtime_modelSwitcher = this.forParameter_modelSwitcher.PrepareToExecuteOnEntitiesIn(ref chunk)
					};
				}

				[ReadOnly]
				private LambdaParameterValueProvider_Entity forParameter_entity;

				private LambdaParameterValueProvider_ManagedComponentData<ResourceStageModelSwitcher> forParameter_modelSwitcher;

				public struct Runtimes
				{
					public LambdaParameterValueProvider_Entity.Runtime runtime_entity;

					public LambdaParameterValueProvider_ManagedComponentData<ResourceStageModelSwitcher>.Runtime runtime_modelSwitcher;
				}
			}
		}
	}
}
