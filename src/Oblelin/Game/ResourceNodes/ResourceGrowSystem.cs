/*
 * Advances resource nodes through their growth stages, one step per system update, while a
 * NextDayComponent entity exists. Nodes with ResourceGrowingComponent and without
 * ResourceNodeBlockedComponent raise ElapsedTime on each update. Once it reaches TimeToGrow, a
 * growing node moves to the next stage its ResourceNodeConfig defines, or stops growing if there
 * is none, and a stump goes back to stage 0. Stage changes are recorded on an EntityCommandBuffer,
 * so they take effect when that buffer plays back.
 */
using Oblelin.Game.Phase;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Entities.CodeGeneratedJobForEach;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Profiling;

namespace Oblelin.Game.ResourceNodes
{
	public partial class ResourceGrowSystem : SystemBase
	{
		private EntityQuery m_growStageQuery;

		private ProfilerMarker m_growStageMarker;

		private EntityQuery m_stumpStageQuery;

		private ProfilerMarker m_stumpStageMarker;

		/// <summary>
		/// RequireSingletonForUpdate makes the system skip updates while no NextDayComponent entity
		/// exists, so ElapsedTime counts only updates made while one is present.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			base.RequireSingletonForUpdate<NextDayComponent>();
		}

		public ResourceGrowSystem()
		{
		}

		protected unsafe override void OnCreateForCompiler()
		{
			base.OnCreateForCompiler();
			this.m_growStageQuery = ResourceGrowSystem.CreateGrowStageQuery(this);
			this.m_growStageMarker = new ProfilerMarker("OnUpdate_LambdaJob0");
			this.m_stumpStageQuery = ResourceGrowSystem.CreateStumpStageQuery(this);
			this.m_stumpStageMarker = new ProfilerMarker("OnUpdate_LambdaJob1");
		}

		/// <summary>
		/// The None clause leaves out blocked nodes, so their ElapsedTime does not advance while
		/// they are blocked. GrowStageComponent and ResourceGrowingComponent are read-write because
		/// both are written back after the body; ConfigComponent is only read. There is no change
		/// filter, so every matching entity is visited on each update.
		/// </summary>
		public static EntityQuery CreateGrowStageQuery(ComponentSystemBase componentSystem)
		{
			EntityQueryDesc[] array = new EntityQueryDesc[1];
			EntityQueryDesc entityQueryDesc = new EntityQueryDesc();
			array[0] = entityQueryDesc;
			entityQueryDesc.All = new ComponentType[]
			{
				ComponentType.ReadWrite<GrowStageComponent>(),
				ComponentType.ReadWrite<ResourceGrowingComponent>(),
				ComponentType.ReadOnly<ConfigComponent>()
			};
			entityQueryDesc.None = new ComponentType[]
			{
				ComponentType.ReadWrite<ResourceNodeBlockedComponent>()
			};
			EntityQuery entityQuery = componentSystem.GetEntityQuery(array);
			return entityQuery;
		}

		/// <summary>
		/// Same as CreateGrowStageQuery for stumps: StumpStageComponent replaces
		/// GrowStageComponent, blocked nodes are still excluded, and there is no change filter.
		/// </summary>
		public static EntityQuery CreateStumpStageQuery(ComponentSystemBase componentSystem)
		{
			EntityQueryDesc[] array = new EntityQueryDesc[1];
			EntityQueryDesc entityQueryDesc = new EntityQueryDesc();
			array[0] = entityQueryDesc;
			entityQueryDesc.All = new ComponentType[]
			{
				ComponentType.ReadWrite<StumpStageComponent>(),
				ComponentType.ReadWrite<ResourceGrowingComponent>(),
				ComponentType.ReadOnly<ConfigComponent>()
			};
			entityQueryDesc.None = new ComponentType[]
			{
				ComponentType.ReadWrite<ResourceNodeBlockedComponent>()
			};
			EntityQuery entityQuery = componentSystem.GetEntityQuery(array);
			return entityQuery;
		}

		/// <summary>
		/// Carries the command buffer that both jobs copy; its two methods throw if called.
		/// </summary>
		private struct LambdaDisplayClass
		{
			public EntityCommandBuffer ecb;

			internal void GrowStage(Entity entity, ref GrowStageComponent growStageComponent, ref ResourceGrowingComponent resourceGrowingComponent, in ConfigComponent configComponent)
			{
				LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
			}

			internal void GrowStump(Entity entity, ref StumpStageComponent stumpStageComponent, ref ResourceGrowingComponent resourceGrowingComponent, in ConfigComponent configComponent)
			{
				LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
			}
		}

		[DOTSCompilerGenerated]
		private partial struct GrowStageJob
		{
			/// <summary>
			/// A copy of this struct refers to the same buffer as the display class's, so commands
			/// recorded here land in that buffer.
			/// </summary>
			public EntityCommandBuffer ecb;

			private ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders _lambdaParameterValueProviders;

			[NativeDisableUnsafePtrRestriction]
			private unsafe ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders.Runtimes* _runtimes;

			/// <summary>
			/// Example: TimeToGrow 3, ElapsedTime 2, stage 1 gives ElapsedTime 3, so stage 2 is
			/// applied if the config has it. A TimeToGrow of 0 or less triggers on the first
			/// update.
			/// </summary>
			internal void OriginalLambdaBody(Entity entity, ref GrowStageComponent growStageComponent, ref ResourceGrowingComponent resourceGrowingComponent, in ConfigComponent configComponent)
			{
				resourceGrowingComponent.ElapsedTime++;
				if (resourceGrowingComponent.ElapsedTime >= resourceGrowingComponent.TimeToGrow)
				{
					// The shared config must hold a ResourceNodeConfig; any other type makes this
					// cast throw.
					ResourceNodeConfig resourceNodeConfig = (ResourceNodeConfig)configComponent.Value;
					if (resourceNodeConfig.HasGrowStage(growStageComponent.Stage + 1))
					{
						// Returning here skips the removal below, so the entity keeps
						// ResourceGrowingComponent and stays in the grow query; ElapsedTime is
						// left as is by this method.
						resourceNodeConfig.ApplyGrowStage(this.ecb, entity, growStageComponent.Stage + 1);
						return;
					}
					// With no later stage, removing ResourceGrowingComponent takes the node out of
					// both queries once the buffer plays back.
					this.ecb.RemoveComponent<ResourceGrowingComponent>(entity);
				}
			}

			/// <summary>
			/// ScheduleTimeInitialize calls this so the body records into the display class's
			/// buffer.
			/// </summary>
			public void ReadFromDisplayClass(ref ResourceGrowSystem.LambdaDisplayClass displayClass)
			{
				this.ecb = displayClass.ecb;
			}

			public void WriteToDisplayClass(ref ResourceGrowSystem.LambdaDisplayClass displayClass)
			{
				displayClass.ecb = this.ecb;
			}

			/// <summary>
			/// Static delegate through which the structural-change entity provider calls
			/// PerformLambda for each entity.
			/// </summary>
			public unsafe static StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = new StructuralChangeEntityProvider.PerformLambdaDelegate(ResourceGrowSystem.GrowStageJob.PerformLambda);

			/// <summary>
			/// Reads the Runtimes and the job from raw pointers, loads the entity and each
			/// component into locals, runs OriginalLambdaBody, then writes both mutable components
			/// back. The body works on copies, so without the WriteBack calls the ElapsedTime
			/// increment would be lost. Both pointers must point to live values of exactly the
			/// types they are cast to.
			/// </summary>
			public unsafe static void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
			{
				ref ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders.Runtimes ptr = ref UnsafeUtility.AsRef<ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders.Runtimes>(runtimesPtr);
				Entity entity2 = ptr.runtime_entity.For(entity);
				GrowStageComponent @for;
				// Gets the component value plus a second copy as read; both go to WriteBack after
				// the body.
				GrowStageComponent growStageComponent = ptr.runtime_growStageComponent.For(entity, out @for);
				ResourceGrowingComponent for2;
				ResourceGrowingComponent resourceGrowingComponent = ptr.runtime_resourceGrowingComponent.For(entity, out for2);
				ConfigComponent configComponent = ptr.runtime_configComponent.For(entity);
				UnsafeUtility.AsRef<ResourceGrowSystem.GrowStageJob>(jobStructPtr).OriginalLambdaBody(entity2, ref growStageComponent, ref resourceGrowingComponent, configComponent);
				// ConfigComponent is only read, so it has no WriteBack.
				ptr.runtime_growStageComponent.WriteBack(entity, ref growStageComponent, ref @for);
				ptr.runtime_resourceGrowingComponent.WriteBack(entity, ref resourceGrowingComponent, ref for2);
			}

			public void ScheduleTimeInitialize(ResourceGrowSystem componentSystem, ref ResourceGrowSystem.LambdaDisplayClass displayClass)
			{
				this.ReadFromDisplayClass(ref displayClass);
			}

			private struct LambdaParameterValueProviders
			{
				/// <summary>
				/// Every component provider is flagged read-write (false), ConfigComponent
				/// included; only the entity provider is read-only.
				/// </summary>
				public void ScheduleTimeInitialize(ResourceGrowSystem componentSystem)
				{
					this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
					this.forParameter_growStageComponent.ScheduleTimeInitialize(componentSystem, false);
					this.forParameter_resourceGrowingComponent.ScheduleTimeInitialize(componentSystem, false);
					this.forParameter_configComponent.ScheduleTimeInitialize(componentSystem, false);
				}

				/// <summary>
				/// Prepares the entity provider on the result first, then one accessor per lambda
				/// parameter for system p0 and query p1.
				/// </summary>
				public ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
				{
					ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders.Runtimes result = default(ResourceGrowSystem.GrowStageJob.LambdaParameterValueProviders.Runtimes);
					result._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_entity = this.forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_growStageComponent = this.forParameter_growStageComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_resourceGrowingComponent = this.forParameter_resourceGrowingComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_configComponent = this.forParameter_configComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
					return result;
				}

				[ReadOnly]
				private LambdaParameterValueProvider_Entity forParameter_entity;

				private LambdaParameterValueProvider_IComponentData<GrowStageComponent> forParameter_growStageComponent;

				private LambdaParameterValueProvider_IComponentData<ResourceGrowingComponent> forParameter_resourceGrowingComponent;

				/// <summary>
				/// ConfigComponent is shared component data, so every entity in a chunk sees the
				/// same config value.
				/// </summary>
				private LambdaParameterValueProvider_ISharedComponentData<ConfigComponent> forParameter_configComponent;

				public struct Runtimes
				{
					public StructuralChangeEntityProvider _entityProvider;

					public LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;

					public LambdaParameterValueProvider_IComponentData<GrowStageComponent>.StructuralChangeRuntime runtime_growStageComponent;

					public LambdaParameterValueProvider_IComponentData<ResourceGrowingComponent>.StructuralChangeRuntime runtime_resourceGrowingComponent;

					public LambdaParameterValueProvider_ISharedComponentData<ConfigComponent>.StructuralChangeRuntime runtime_configComponent;
				}
			}
		}

		[DOTSCompilerGenerated]
		private partial struct StumpGrowJob
		{
			public EntityCommandBuffer ecb;

			private ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders _lambdaParameterValueProviders;

			[NativeDisableUnsafePtrRestriction]
			private unsafe ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders.Runtimes* _runtimes;

			/// <summary>
			/// When due, the stump tag removal and the stage 0 setup are queued in that order.
			/// Example: TimeToGrow 2, ElapsedTime 1 becomes 2, so both commands are recorded if the
			/// config has stage 0. If it has none, nothing is queued, and ElapsedTime keeps rising
			/// on each later update. ResourceGrowingComponent is not removed here in either case.
			/// </summary>
			internal void OriginalLambdaBody(Entity entity, ref StumpStageComponent stumpStageComponent, ref ResourceGrowingComponent resourceGrowingComponent, in ConfigComponent configComponent)
			{
				resourceGrowingComponent.ElapsedTime++;
				if (resourceGrowingComponent.ElapsedTime >= resourceGrowingComponent.TimeToGrow)
				{
					ResourceNodeConfig resourceNodeConfig = (ResourceNodeConfig)configComponent.Value;
					if (resourceNodeConfig.HasGrowStage(0))
					{
						this.ecb.RemoveComponent<StumpStageComponent>(entity);
						resourceNodeConfig.ApplyGrowStage(this.ecb, entity, 0);
					}
				}
			}

			public void ReadFromDisplayClass(ref ResourceGrowSystem.LambdaDisplayClass displayClass)
			{
				this.ecb = displayClass.ecb;
			}

			public void WriteToDisplayClass(ref ResourceGrowSystem.LambdaDisplayClass displayClass)
			{
				displayClass.ecb = this.ecb;
			}

			public unsafe static StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = new StructuralChangeEntityProvider.PerformLambdaDelegate(ResourceGrowSystem.StumpGrowJob.PerformLambda);

			/// <summary>
			/// Same flow as GrowStageJob.PerformLambda, except that only ResourceGrowingComponent
			/// is written back; the stump tag has no data to save.
			/// </summary>
			public unsafe static void PerformLambda(void* jobStructPtr, void* runtimesPtr, Entity entity)
			{
				ref ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders.Runtimes ptr = ref UnsafeUtility.AsRef<ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders.Runtimes>(runtimesPtr);
				Entity entity2 = ptr.runtime_entity.For(entity);
				// A default StumpStageComponent is the value handed to the tag parameter, since no
				// data is read for it.
				StumpStageComponent stumpStageComponent = default(StumpStageComponent);
				StumpStageComponent stumpStageComponent2 = ptr.runtime_stumpStageComponent.For(entity, ref stumpStageComponent);
				ResourceGrowingComponent @for;
				ResourceGrowingComponent resourceGrowingComponent = ptr.runtime_resourceGrowingComponent.For(entity, out @for);
				ConfigComponent configComponent = ptr.runtime_configComponent.For(entity);
				UnsafeUtility.AsRef<ResourceGrowSystem.StumpGrowJob>(jobStructPtr).OriginalLambdaBody(entity2, ref stumpStageComponent2, ref resourceGrowingComponent, configComponent);
				ptr.runtime_resourceGrowingComponent.WriteBack(entity, ref resourceGrowingComponent, ref @for);
			}

			public void ScheduleTimeInitialize(ResourceGrowSystem componentSystem, ref ResourceGrowSystem.LambdaDisplayClass displayClass)
			{
				this.ReadFromDisplayClass(ref displayClass);
			}

			private struct LambdaParameterValueProviders
			{
				public void ScheduleTimeInitialize(ResourceGrowSystem componentSystem)
				{
					this.forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
					this.forParameter_stumpStageComponent.ScheduleTimeInitialize(componentSystem, false);
					this.forParameter_resourceGrowingComponent.ScheduleTimeInitialize(componentSystem, false);
					this.forParameter_configComponent.ScheduleTimeInitialize(componentSystem, false);
				}

				public ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
				{
					ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders.Runtimes result = default(ResourceGrowSystem.StumpGrowJob.LambdaParameterValueProviders.Runtimes);
					result._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_entity = this.forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_stumpStageComponent = this.forParameter_stumpStageComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_resourceGrowingComponent = this.forParameter_resourceGrowingComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
					result.runtime_configComponent = this.forParameter_configComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
					return result;
				}

				[ReadOnly]
				private LambdaParameterValueProvider_Entity forParameter_entity;

				/// <summary>
				/// Tag provider: StumpStageComponent carries no data, so this accessor only
				/// supplies a value for the ref parameter.
				/// </summary>
				private LambdaParameterValueProvider_IComponentData_Tag<StumpStageComponent> forParameter_stumpStageComponent;

				private LambdaParameterValueProvider_IComponentData<ResourceGrowingComponent> forParameter_resourceGrowingComponent;

				private LambdaParameterValueProvider_ISharedComponentData<ConfigComponent> forParameter_configComponent;

				public struct Runtimes
				{
					public StructuralChangeEntityProvider _entityProvider;

					public LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;

					public LambdaParameterValueProvider_IComponentData_Tag<StumpStageComponent>.StructuralChangeRuntime runtime_stumpStageComponent;

					public LambdaParameterValueProvider_IComponentData<ResourceGrowingComponent>.StructuralChangeRuntime runtime_resourceGrowingComponent;

					public LambdaParameterValueProvider_ISharedComponentData<ConfigComponent>.StructuralChangeRuntime runtime_configComponent;
				}
			}
		}
	}
}
