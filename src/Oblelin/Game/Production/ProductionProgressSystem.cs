/*
 * Turns accumulated production progress into finished units. For each production whose progress
 * changed, it works out how many whole units the progress pays for, capped by the remaining
 * counter, and moves that many from the counter to the done tally. CreateOutput then runs once per
 * unit: it adds the output items to the production's output storage and awards mastery points. It
 * also either feeds energy into the zone bank or raises the disassemble, salvage or craft event. A
 * production whose counter reaches zero is switched from running to complete through the command
 * buffer, and a progress-changed event is queued for the end of the frame.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Character;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Energy;
using Oblelin.Game.Item;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using Game.General.Scripts.Energy;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using Unity.Transforms;

namespace Oblelin.Game.Production
{
    /// <summary>
    /// Runs after ProductionRunningSystem, as FarmingProgressSystem does, so the points moved
    /// from the deposit this frame finish the production's output in the same frame, before the
    /// deposit's use is announced after the group.
    /// </summary>
    [UpdateInGroup(typeof(ProductionSystemGroup))]
    [UpdateBefore(typeof(ProductionCompleteSystem))]
    [UpdateAfter(typeof(ProductionRunningSystem))]
    public partial class ProductionProgressSystem : MainThreadSystemBase
    {
        private EntityQuery _lambdaJob0Query;
        private ProfilerMarker _lambdaJob0ProfilerMarker;
        /// <summary>
        /// Matches the single player character; CreateOutputItems and DispatchMasteryPoints take
        /// the player entity from it, and GetSingletonEntity throws unless exactly one entity
        /// matches.
        /// </summary>
        [ReadOnly]
        private EntityQuery _SingletonEntityQuery_PlayerCharacterComponent_3;
        
        /// <summary>
        /// Raises one disassembled event per input entry, carrying its item, amount and level, so
        /// the production's inputs, not its outputs, are what gets reported.
        /// </summary>
        private void DispatchDisassembleProductionComplete(NativeArray<ResourceInput> resourceInputBuffer)
        {
            for (int i = 0; i < resourceInputBuffer.Length; i++)
            {
                var item = resourceInputBuffer[i];
                var itemQuantity = new ItemQuantity(item.Value, item.Amount, item.Level);
                EventBus.Dispatch(RecyclerEvents.ON_DISASSEMBLED, itemQuantity);
            }
        }
        
        /// <summary>
        /// Same as the disassemble case, but the quantity is built without a level, so salvage
        /// events carry only item and amount.
        /// </summary>
        private void DispatchSalvageProductionComplete(NativeArray<ResourceInput> resourceInputBuffer)
        {
            for (int i = 0; i < resourceInputBuffer.Length; i++)
            {
                var item = resourceInputBuffer[i];
                var itemQuantity = new ItemQuantity(item.Value, item.Amount);
                EventBus.Dispatch(RecyclerEvents.ON_SALVAGED, itemQuantity);
            }
        }
        
        /// <summary>
        /// Reports each output entry at its buffer amount, so a mastery bonus added in
        /// CreateOutputItems is not reflected in the crafted event.
        /// </summary>
        private void DispatchCraftProductionComplete(NativeArray<ResourceOutput> resourceOutputBuffer)
        {
            for (int i = 0; i < resourceOutputBuffer.Length; i++)
            {
                var item = resourceOutputBuffer[i];
                var itemQuantity = new ItemQuantity(item.Value, item.Amount, item.Level);
                EventBus.Dispatch(ProductionEvents.ON_CRAFTED, itemQuantity);
            }
        }
        
        /// <summary>
        /// Produces amount finished units of the production; the progress body only calls it with a
        /// nonzero amount. Both buffers are copied into temporary arrays that the using
        /// declarations dispose when the method returns. The storage and the parent module are
        /// looked up once for all units.
        /// </summary>
        public void CreateOutput(Entity production, int amount)
        {
            using var resourceInputBuffer = EntityManager.GetBuffer<ResourceInput>(production).ToNativeArray(Allocator.TempJob);
            using var resourceOutputBuffer = EntityManager.GetBuffer<ResourceOutput>(production).ToNativeArray(Allocator.TempJob);
            var storageComponent = EntityManager.GetComponentData<OutputStorageComponent>(production);
            var storage = Singleton<InventorySystem>.Instance.GetStorage(storageComponent.Value);
            
            var module = EntityManager.GetComponentData<Parent>(production).Value;

            // Each unit runs the whole sequence again, so item output, mastery points and events
            // repeat per unit and the extra-item roll is made anew each time.
            for (int i = 0; i < amount; i++)
            {
                CreateOutputItems(production, resourceOutputBuffer, storage);
                DispatchMasteryPoints(production);
                
                // Exactly one branch runs per unit and the order decides ties: an energy-output
                // production never raises disassemble, salvage or craft events, and a production
                // with neither the disassemble nor the salvage component falls through to the
                // craft event.
                if (EntityManager.HasComponent<EnergyOutputComponent>(production))
                {
                    CreateOutputEnergy(production, module);
                }
                else if (EntityManager.HasComponent<DisassembleProductionComponent>(production))
                {
                    DispatchDisassembleProductionComplete(resourceInputBuffer);
                }
                else if (EntityManager.HasComponent<SalvageProductionComponent>(production))
                {
                    DispatchSalvageProductionComplete(resourceInputBuffer);
                }
                else
                {
                    DispatchCraftProductionComplete(resourceOutputBuffer);
                }
            }
        }
        
        /// <summary>
        /// Adds one unit's outputs to the storage and announces each addition. The extra-item roll
        /// is shared by every entry of the unit: with outputs of 3 and 1 and a successful roll, 4
        /// and 2 are added.
        /// </summary>
        private void CreateOutputItems(Entity production, NativeArray<ResourceOutput> resourceOutputBuffer, IStorage storage)
        {
            var playerEntity = _SingletonEntityQuery_PlayerCharacterComponent_3.GetSingletonEntity();
            //handle mastery drops here 
            var buildingEntity = production.GetBuildingEntity(); //call by entity
            var masteryType = production.GetProductionMasteryType();

            // Only extraction and gathering mastery can grant the extra item.
            bool canMasteryExtra = masteryType == NonCombatMasteryType.Extraction ||
                                   masteryType == NonCombatMasteryType.Gathering;
            
            
            // The & operator does not short-circuit, so the roll is made for every mastery type,
            // and for other types its result is discarded.
            canMasteryExtra &= NonCombatMasteryHelper.RollProductionExtraItemChance(playerEntity, buildingEntity, masteryType);
            
            for (int i = 0; i < resourceOutputBuffer.Length; i++)
            {
                var item = resourceOutputBuffer[i];
                
                var amount = item.Amount + (canMasteryExtra ? 1 : 0);
                
                var itemQuantity = new ItemQuantity(item.Value, amount, item.Level);
                storage.Add(itemQuantity);
                EventBus.Dispatch(ProductionEvents.PRODUCTION_ITEM_ADD, itemQuantity);
            }
        }
        
        /// <summary>
        /// Adds one unit's energy to the bank of the building's zone; the building is the module's
        /// parent, two levels above the production. It returns without effect when the building
        /// lacks the producer or fuel component or the zone has no bank entity.
        /// </summary>
        private void CreateOutputEnergy(Entity production, Entity module)
        {
            var energyOutput = EntityManager.GetComponentData<EnergyOutputComponent>(production);
            var building = EntityManager.GetComponentData<Parent>(module).Value;
            
            if (!EntityManager.HasComponent<EnergyProducerComponent>(building) || !EntityManager.HasComponent<FuelEnergyComponent>(building))
                return;
            
            var zone = EntityManager.GetSharedComponentData<ZoneComponent>(building).Zone;
            
            var energyBankSystem = ECS.GetExistingSystem<EnergySystemGroup>();
            if (!energyBankSystem.TryGetZoneEntity(zone, out var bankEntity))
                return;

            var zoneEnergyBank = EntityManager.GetComponentData<ZoneEnergyBankComponent>(bankEntity);
            // The bank is capped at its size: stored 90, size 100 and output 25 give 115, stored
            // as 100.
            var energyPlusOutput = zoneEnergyBank.StoredAmount + energyOutput.Value;
            zoneEnergyBank.StoredAmount = math.min(energyPlusOutput, zoneEnergyBank.StorageSize);
            EntityManager.SetComponentData(bankEntity, zoneEnergyBank);
            
            EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zone);
            // The produced event reports the full output value even when the cap discarded part of
            // it.
            EventBus.Dispatch(RecyclerEvents.ON_ENERGY_PRODUCED, energyOutput.Value);
        }

        /// <summary>
        /// Awards the configured RequiredProduction as mastery points for one unit, first to the
        /// player through a broadcast addressed to the player entity, then to the staff of the
        /// production's building.
        /// </summary>
        private void DispatchMasteryPoints(Entity production)
        {
            var config = ECS.GetConfig<ProductionConfig>(production);
            var productionMasteryType = production.GetProductionMasteryType();
            var masteryPoints = config.RequiredProduction;
            var playerEntity = _SingletonEntityQuery_PlayerCharacterComponent_3.GetSingletonEntity(); 
            
            EventBus.Broadcast(
                MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED,
                (playerEntity,productionMasteryType, masteryPoints),
                playerEntity
                );
            
            var buildingEntity = production.GetBuildingEntity();
            NonCombatMasteryHelper.DispatchMasteryPointsToStaff(buildingEntity, productionMasteryType, masteryPoints);
        }

        
        public ProductionProgressSystem()
        {
        }
        
        /// <summary>
        /// Builds the production query, the profiler marker and the read-only player query once,
        /// when the system is created.
        /// </summary>
        protected override void OnCreateForCompiler()
        {
            base.OnCreateForCompiler();
            _lambdaJob0Query = __lambdaJob0_EntityQuery0(this);
            _lambdaJob0ProfilerMarker = new ProfilerMarker(@"OnUpdate_LambdaJob0");
            _SingletonEntityQuery_PlayerCharacterComponent_3 = GetEntityQuery(new ComponentType[]{ComponentType.ReadOnly<PlayerCharacterComponent>()});
        }
        
        /// <summary>
        /// Selects productions that have progress, a count and a parent, excluding farming
        /// productions. The changed-version filter skips chunks whose progress component has not
        /// been written since this system last ran; it works per chunk, so unchanged entities
        /// sharing a chunk with a changed one are still visited.
        /// </summary>
        public static EntityQuery __lambdaJob0_EntityQuery0(ComponentSystemBase componentSystem)
        {
            var queryDescriptions = new EntityQueryDesc[1];
            var queryDescription = new EntityQueryDesc();
            queryDescriptions[0] = queryDescription;
            queryDescription.All = new ComponentType[]{ComponentType.ReadWrite<ProductionProgressComponent>(),ComponentType.ReadWrite<ProductionCountComponent>(),ComponentType.ReadOnly<Parent>()};
            queryDescription.None = new ComponentType[]{ComponentType.ReadWrite<Building.Farmhouse.FarmingProductionComponent>()};
            var query = componentSystem.GetEntityQuery(queryDescriptions);
            query.SetChangedVersionFilter(new ComponentType[]{ComponentType.ReadWrite<ProductionProgressComponent>()});
            return query;
        }
        
        private struct Lambdaj_0_Context
        {
            public ProductionProgressSystem __this;
            public EntityCommandBuffer ecb;
            
            internal void Invoke(Entity entity, ref ProductionProgressComponent progressComponent, ref ProductionCountComponent countComponent, in Parent parent) => LambdaForEachDescriptionConstructionMethods.ThrowCodeGenInvalidMethodCalledException();
        }
        
        /// <summary>
        /// Carries the production and its owner into a deferred callback; Invoke sends the
        /// progress-changed event to the owner.
        /// </summary>
        private sealed class LockedRWClass
        {
            public Entity owner;
            public Entity entity;
            internal void Invoke() => ProductionEvents.BroadcastProductionEvent(owner, new ProductionEvents.ProgressChangedEvent(owner, entity));
        }
        
        [global::Unity.Entities.DOTSCompilerGeneratedAttribute]
        private partial struct Lambdaj_0_JobData
        {
            public ProductionProgressSystem __this;
            public EntityCommandBuffer ecb;
            private LambdaParameterValueProviders _lambdaParameterValueProviders;
            [global::Unity.Collections.LowLevel.Unsafe.NativeDisableUnsafePtrRestrictionAttribute]
            private unsafe LambdaParameterValueProviders.Runtimes* _runtimes;
            
            /// <summary>
            /// Converts stored progress into finished units for one production and hands them to
            /// CreateOutput.
            /// </summary>
            internal void OriginalLambdaBody(Entity entity, ref ProductionProgressComponent progressComponent, ref ProductionCountComponent countComponent, in Parent parent)
            {
                var context = new LockedRWClass();
                context.entity = entity;
                context.owner = parent.Value;
                var required = progressComponent.Required;
                var current = progressComponent.Current;
                var counter = countComponent.Counter;

                // Whole units paid for, capped by the remaining counter: with required 10, current
                // 25 and counter 3 the amount is 2, with counter 1 it is 1. A required value of 0
                // finishes the whole remaining counter at once without dividing.
                var amount = required == 0 ? counter : Math.Min(counter, current / required);
                // Nothing finished means no output, no state change and no progress event.
                if (amount == 0)
                    return;

                // Only the consumed progress is removed, so the remainder carries over: 25 - 2 *
                // 10 leaves 5 toward the next unit.
                progressComponent.Current -= amount * required;
                countComponent.Counter = Math.Max(0, counter - amount);
                countComponent.Done += amount;
                
                // Output is created after the counters are updated and before the completion
                // check, which reads the counter just written.
                __this.CreateOutput(context.entity, amount);
                // The swap from running to complete is recorded in the command buffer and takes
                // effect when that buffer is played back, not during this iteration.
                if (countComponent.Counter == 0)
                {
                    ecb.RemoveComponent<ProductionRunningComponent>(context.entity);
                    ecb.AddComponent<ProductionCompleteComponent>(context.entity);
                }
                
                // The progress event is deferred to the end of the frame and goes out whenever at
                // least one unit finished, including the final one.
                EndFrameCallback.Add(context.Invoke);
            }
            
            /// <summary>
            /// ReadFromDisplayClass and WriteToDisplayClass copy the system reference and command
            /// buffer between the context and this job data.
            /// </summary>
            public void ReadFromDisplayClass(ref Lambdaj_0_Context displayClass)
            {
                __this = displayClass.__this;
                ecb = displayClass.ecb;
            }
            
            public void WriteToDisplayClass(ref Lambdaj_0_Context displayClass)
            {
                displayClass.__this = __this;
                displayClass.ecb = ecb;
            }
            
            public static unsafe global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate _performLambdaDelegate = new global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider.PerformLambdaDelegate(PerformLambda);
            
            /// <summary>
            /// Runs the body for one entity: reads each parameter into a local, calls the body with
            /// progress and count by reference, then writes those two back to the entity. The
            /// entity and Parent are read-only and are not written back.
            /// </summary>
            public static unsafe void PerformLambda(void* jobStructPtr, void* runtimesPtr, global::Unity.Entities.Entity entity)
            {
                ref var runtimes = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<LambdaParameterValueProviders.Runtimes>(runtimesPtr);
                var e1 = runtimes.runtime_entity.For(entity);
                ProductionProgressComponent p2Proxy;
                ProductionProgressComponent p2 = runtimes.runtime_progressComponent.For(entity, out p2Proxy);
                ProductionCountComponent p3Proxy;
                ProductionCountComponent p3 = runtimes.runtime_countComponent.For(entity, out p3Proxy);
                Parent p4Proxy;
                Parent p4 = runtimes.runtime_parent.For(entity, out p4Proxy);
                
                ref var jobStruct = ref global::Unity.Collections.LowLevel.Unsafe.UnsafeUtility.AsRef<Lambdaj_0_JobData>(jobStructPtr);
                jobStruct.OriginalLambdaBody(e1, ref p2, ref p3, p4);
                runtimes.runtime_progressComponent.WriteBack(entity, ref p2, ref p2Proxy);
                runtimes.runtime_countComponent.WriteBack(entity, ref p3, ref p3Proxy);
            }
            
            public void ScheduleTimeInitialize(ProductionProgressSystem componentSystem, ref Lambdaj_0_Context displayClass)
            {
                ReadFromDisplayClass(ref displayClass);
            }
            
            private struct LambdaParameterValueProviders
            {
                [global::Unity.Collections.ReadOnlyAttribute]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity forParameter_entity;
                
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionProgressComponent> forParameter_progressComponent;
                
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionCountComponent> forParameter_countComponent;
                
                [global::Unity.Collections.ReadOnlyAttribute]
                private Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Parent> forParameter_parent;
                
                /// <summary>
                /// The boolean marks read-only access: true for the entity and parent, false for
                /// progress and count, which the body changes.
                /// </summary>
                public void ScheduleTimeInitialize(ProductionProgressSystem componentSystem)
                {
                    forParameter_entity.ScheduleTimeInitialize(componentSystem, true);
                    forParameter_progressComponent.ScheduleTimeInitialize(componentSystem, false);
                    forParameter_countComponent.ScheduleTimeInitialize(componentSystem, false);
                    forParameter_parent.ScheduleTimeInitialize(componentSystem, true);
                }
                
                /// <summary>
                /// Builds the per-update runtimes from the system and query, one for the entity
                /// provider and one for each body parameter.
                /// </summary>
                public global::Oblelin.Game.Production.ProductionProgressSystem.Lambdaj_0_JobData.LambdaParameterValueProviders.Runtimes PrepareToExecuteWithStructuralChanges(ComponentSystemBase p0, EntityQuery p1)
                {
                    Oblelin.Game.Production.ProductionProgressSystem.Lambdaj_0_JobData.LambdaParameterValueProviders.Runtimes p2;
                    p2 = new Oblelin.Game.Production.ProductionProgressSystem.Lambdaj_0_JobData.LambdaParameterValueProviders.Runtimes();
                    p2._entityProvider.PrepareToExecuteWithStructuralChanges(p0, p1);
                    p2.runtime_entity = forParameter_entity.PrepareToExecuteWithStructuralChanges(p0, p1);
                    p2.runtime_progressComponent = forParameter_progressComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    p2.runtime_countComponent = forParameter_countComponent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    p2.runtime_parent = forParameter_parent.PrepareToExecuteWithStructuralChanges(p0, p1);
                    return p2;
                }
                
                public struct Runtimes
                {
                    public global::Unity.Entities.CodeGeneratedJobForEach.StructuralChangeEntityProvider _entityProvider;
                    
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity.StructuralChangeRuntime runtime_entity;
                    
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionProgressComponent>.StructuralChangeRuntime runtime_progressComponent;
                    
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<ProductionCountComponent>.StructuralChangeRuntime runtime_countComponent;
                    
                    public global::Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<Parent>.StructuralChangeRuntime runtime_parent;
                }
            }
        }
        
    }

}
