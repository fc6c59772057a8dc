/*
 * Creates, resizes and costs production jobs for production modules. CreateProduction and the
 * disassembly path both build jobs through AddCommonProductionComponents, which links the job to
 * its module's QueuedProduction and ChildEntityGroup buffers. They then remove the job's inputs
 * from an InventorySystem storage and tag the job with ResourcesConsumedComponent.
 * ChangeProductionCount later deducts or refunds inputs for a change in count. The preference
 * helpers count how many canteen customers list each food.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Item;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Storage;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Production
{
    public static class CreateProductionHelper
    {
        /// <summary>
        /// Mastery modifier used for recycle jobs. At 0, AdjustRequiredProduction leaves Required
        /// equal to DefaultRequired whenever that is 1 or more.
        /// </summary>
        public const float DEFAULT_PRODUCTION_MASTERY_MODIFIER = 0f;
        private const string RECYCLE_NAME = "Production_Recycle[{0}]";

        /// <summary>
        /// The building supplies the DefaultQueueSize limit and the module supplies the
        /// QueuedProduction buffer being counted. Both entities must already carry these, because
        /// Get and GetBuffer read them directly.
        /// </summary>
        public static bool CheckQueueSize(Entity building, Entity module)
        {
            var buildingComponent = ECS.Get<ProductionBuildingComponent>(building);

            var buffer = ECS.EntityManager.GetBuffer<QueuedProduction>(module);
            var result = buffer.Length + 1;

            // The new job counts toward the queue, and the running job is held outside the buffer,
            // so with a DefaultQueueSize of 5 a job is taken while at most 3 wait (3 + 1 = 4 < 5).
            return result < buildingComponent.DefaultQueueSize;
        }

        public static Entity CreateProduction(CreateProductionData productionData)
        {
            var em = ECS.EntityManager;
            var config = productionData.Config;
            var production = productionData.Owner;
            // productionData.Owner is the module that queues the job. Its Parent is the building
            // whose queue limit applies.
            var owner = ECS.Get<Unity.Transforms.Parent>(production).Value;
            var amount = productionData.Amount;
            var inputStorage = Singleton<InventorySystem>.Instance.GetStorage(productionData.InputStorage);

            // Both checks run before anything is created. A refused job therefore returns
            // Entity.Null and leaves storage and buffers untouched.
            if (!CheckQueueSize(owner, production))
                return Entity.Null;

            if (!CheckRequiredResources(config, inputStorage, amount))
                return Entity.Null;

            var result = config.CreateEntity();

            AddCommonProductionComponents(result, production, amount, productionData.InputStorage, productionData.OutputStorage);

            // This must follow CreateEntity, because it reads and rewrites the
            // ProductionProgressComponent carried by the config's entity.
            AdjustRequiredProduction(result, productionData);

            // Deduction reads per-unit amounts from the new job's ResourceInput buffer and
            // multiplies them by amount. The stock check above used config.RequiredItems instead.
            var inputBuffer = em.GetBuffer<ResourceInput>(result);
            DeductRequiredResources(ref inputBuffer, inputStorage, amount);

            // This is added only after inputBuffer has been used, because the structural change
            // invalidates earlier DynamicBuffer handles.
            em.AddComponent<ResourcesConsumedComponent>(result);

            // The AddEvent is queued to run at the end of the frame rather than sent now. The
            // closure captures production, result and config.
            EndFrameCallback.Add(() =>
            {
                ProductionEvents.BroadcastProductionEvent(production, new ProductionEvents.AddEvent(production, result, config));
            });
            return result;
        }

        /// <summary>
        /// Picks one recycle route in a fixed priority: disassembly, then energy recycling, then
        /// salvage. An item that matches none of them creates nothing. Only disassembly uses the
        /// request's Amount and storages; the other two routes always run one unit from and to the
        /// warehouse.
        /// </summary>
        public static void CreateRecycleProduction(CreateRecycleProductionData recycleProductionData)
        {
            ConfigId item = recycleProductionData.Item.Id;
            if (RecyclerHelper.CanItemBeDisassembled(item))
            {
                CreateDisassembleProduction(recycleProductionData);
                return;
            }
            
            if (RecyclerHelper.TryGetEnergyRecycleConfig(item, out var energyConfig))
            {
                CreateProduction(new CreateProductionData
                {
                    Config = energyConfig,
                    Owner = recycleProductionData.Owner,
                    Amount = 1,
                    InputStorage = StorageType.Warehouse,
                    OutputStorage = StorageType.Warehouse,
                    MasteryModifier = DEFAULT_PRODUCTION_MASTERY_MODIFIER
                });
                return;
            }

            if (RecyclerHelper.TryGetSalvageConfig(item, out var salvageConfig))
            {
                var salvageProduction = CreateProduction(new CreateProductionData
                {
                    Config = salvageConfig,
                    Owner = recycleProductionData.Owner,
                    Amount = 1,
                    InputStorage = StorageType.Warehouse,
                    OutputStorage = StorageType.Warehouse,
                    MasteryModifier = DEFAULT_PRODUCTION_MASTERY_MODIFIER
                });
                // CreateProduction returns Entity.Null when the queue is full or stock is short,
                // so the salvage tag is added only to a real job.
                if (salvageProduction != Entity.Null)
                    ECS.Add<SalvageProductionComponent>(salvageProduction);
            }
        }

        /// <summary>
        /// Moves the job's count to newCount and settles inputs for the difference only. Example:
        /// if each unit takes 2 wood, going from 3 to 5 checks for and removes 4 wood, and going
        /// from 5 to 2 returns 6. If stock is short for an increase, the method returns early with
        /// the counter unchanged and no event sent.
        /// </summary>
        public static void ChangeProductionCount(Entity production, int newCount)
        {
            var productionCount = ECS.Get<ProductionCountComponent>(production);
            var oldCount = productionCount.Counter;
            if (oldCount == newCount)
                return;

            var storageComponent = ECS.Get<InputStorageComponent>(production);
            var inputStorage = Singleton<InventorySystem>.Instance.GetStorage(storageComponent.Value);
            var inputBuffer = ECS.GetDynamicBuffer<ResourceInput>(production);

            var delta = Math.Abs(newCount - oldCount);
            if (newCount > oldCount)
            {
                if(!CheckRequiredResources(ref inputBuffer, inputStorage, delta))
                    return;
                
                DeductRequiredResources(ref inputBuffer, inputStorage, delta);
            }
            else
            {
                ReturnConsumedResources(ref inputBuffer, inputStorage, delta);
            }

            productionCount.Counter = newCount;
            ECS.Set(production, productionCount);
            
            // The job's Parent receives the event. AddCommonProductionComponents set that Parent
            // to the module that queued the job, which is the same entity CreateProduction
            // broadcasts on.
            var building = ECS.Get<Unity.Transforms.Parent>(production).Value;
            ProductionEvents.BroadcastProductionEvent(building, new ProductionEvents.CountChangedEvent(building, production, oldCount, newCount));
        }

        /// <summary>
        /// Builds the job by hand instead of from a config entity. It adds a shared
        /// ConfigComponent, the common components, DisassembleProductionComponent, and progress
        /// taken from config.RequiredProduction with no mastery adjustment. Unlike
        /// CreateProduction, it runs no queue or stock check and sends AddEvent immediately.
        /// </summary>
        private static void CreateDisassembleProduction(CreateRecycleProductionData recycleProductionData)
        {
            var em = ECS.EntityManager;
            ConfigId item = recycleProductionData.Item.Id;
            var owner = recycleProductionData.Owner;
            var amount = recycleProductionData.Amount;
            var config = RecyclerHelper.GetProductionWithOutput(item);
            var inputStorageType = recycleProductionData.InputStorage;
            var outputStorageType = recycleProductionData.OutputStorage;
            
            var production = em.CreateEntity();
            em.AddSharedComponentData(production, new ConfigComponent {Value = config});
            AddCommonProductionComponents(production, owner, amount, inputStorageType, outputStorageType);
            em.AddComponent<DisassembleProductionComponent>(production);
            em.AddComponentData(production, new ProductionProgressComponent
            {
                Required = config.RequiredProduction,
                Current = 0
            });
            
            // The input is the item being taken apart, one unit at level 1. The outputs, levels
            // included, are whatever GetDisassembleOutput lists for the config that produces this
            // item.
            var inputBuffer = em.AddBuffer<ResourceInput>(production);
            inputBuffer.Add(new ResourceInput
            {
                Value = item,
                Amount = 1,
                Level = 1
            });
            
            var outputQuantity = RecyclerHelper.GetDisassembleOutput(config);
            var outputBuffer = em.AddBuffer<ResourceOutput>(production);
            foreach (var quantity in outputQuantity)
            {
                outputBuffer.Add(new ResourceOutput
                {
                    Value = quantity.ItemID,
                    Amount = quantity.Quantity,
                    Level = quantity.Level
                });
            }
            
            // Exactly one unit is removed here, whatever Amount was requested, and the consume
            // event carries that single ItemQuantity.
            var inputStorage = Singleton<InventorySystem>.Instance.GetStorage(inputStorageType);
            var consumedItem = new ItemQuantity(item, 1);
            inputStorage.Remove(consumedItem);
            
            em.AddComponent<ResourcesConsumedComponent>(production);
            EventBus.Dispatch(ProductionEvents.PRODUCTION_ITEM_CONSUME, consumedItem);
            ProductionEvents.BroadcastProductionEvent(owner, new ProductionEvents.AddEvent(owner, production, config));
        }

        /// <summary>
        /// The parent must already own ChildEntityGroup and QueuedProduction buffers, because
        /// GetBuffer throws otherwise. The QueuedProduction entry added here is what CheckQueueSize
        /// later counts.
        /// </summary>
        private static void AddCommonProductionComponents(Entity production, Entity parent, int amount, StorageType input, StorageType output)
        {
            var em = ECS.EntityManager;
            em.AddComponent<Oblelin.Engine.Serialization.SaveEntityComponent>(production);
            em.AddComponentData(production, new ProductionQueuedComponent
            {
            });
            em.AddComponentData(production, new Unity.Transforms.Parent {Value = parent});

            em.AddComponentData(production, new InputStorageComponent {Value = input});
            em.AddComponentData(production, new OutputStorageComponent {Value = output});

            em.AddComponentData(production, new ProductionCountComponent
            {
                Counter = amount
            });

            em.AddComponentData(production, new ProductionProgressChangeComponent
            {
            });

            // The parent's buffers are fetched only after every AddComponent call on the job,
            // since structural changes invalidate DynamicBuffer handles taken earlier.
            var childEntityGroupBuffer = em.GetBuffer<ChildEntityGroup>(parent);
            childEntityGroupBuffer.Add(new ChildEntityGroup {Value = production});
            
            var queuedBuffer = em.GetBuffer<QueuedProduction>(parent);
            queuedBuffer.Add(new QueuedProduction {Value = production});
        }

        /// <summary>
        /// Scales each required item by count and fails on the first one the storage can't cover.
        /// An empty RequiredItems list passes.
        /// </summary>
        public static bool CheckRequiredResources(ProductionConfig config, IStorage storage, int count)
        {
            foreach (var item in config.RequiredItems)
            {
                var itemId = item.ItemID;
                var itemCount = item.Quantity * count;
                if (!storage.Has(new ItemQuantity(itemId, itemCount)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Does the same check as above, but reads per-unit amounts from the job's own
        /// ResourceInput buffer rather than from the config.
        /// </summary>
        private static bool CheckRequiredResources(ref DynamicBuffer<ResourceInput> resourceInputBuffer, IStorage storage, int count)
        {
            for (int i = 0; i < resourceInputBuffer.Length; i++)
            {
                var itemId = resourceInputBuffer[i].Value;
                var itemCount = resourceInputBuffer[i].Amount * count;
                if (!storage.Has(new ItemQuantity(itemId, itemCount)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Removes count times each per-unit input, keeping the entry's level, and dispatches one
        /// PRODUCTION_ITEM_CONSUME per entry.
        /// </summary>
        private static void DeductRequiredResources(ref DynamicBuffer<ResourceInput> resourceInputBuffer, IStorage storage, int count)
        {
            for (int i = 0; i < resourceInputBuffer.Length; i++)
            {
                var itemId = resourceInputBuffer[i].Value;
                var itemCount = resourceInputBuffer[i].Amount * count;
                var itemLevel = resourceInputBuffer[i].Level;
                var itemQuantity = new ItemQuantity(itemId, itemCount, itemLevel);
                storage.Remove(itemQuantity);
                EventBus.Dispatch(ProductionEvents.PRODUCTION_ITEM_CONSUME, itemQuantity);
            }
        }

        /// <summary>
        /// Adds count times each per-unit input back to storage and dispatches one
        /// PRODUCTION_ITEM_RETURN per entry.
        /// </summary>
        public static void ReturnConsumedResources(ref DynamicBuffer<ResourceInput> buffer, IStorage storage, int count)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                var itemId = buffer[i].Value;
                var itemCount = buffer[i].Amount * count;
                var itemQuantity = new ItemQuantity(itemId, itemCount);
                storage.Add(itemQuantity);
                EventBus.Dispatch(ProductionEvents.PRODUCTION_ITEM_RETURN, itemQuantity);
            }
        }

        /// <summary>
        /// Returns how many whole units the stock can fund: the minimum, over required items, of
        /// stock divided by per-unit need, rounded down. Example: needing 3 iron and 2 wood with 10
        /// iron and 5 wood in stock gives min(3, 2) = 2. Any item short of one unit returns 0, and
        /// an empty list returns int.MaxValue.
        /// </summary>
        public static int GeMaxAvailableProductQuantity(ProductionConfig productionConfig, IStorage storage)
        {
            var items = productionConfig.RequiredItems;
            int totalQuantity = int.MaxValue;

            foreach (var item in items)
            {
                if (!storage.Has(item) || totalQuantity == 0)
                    return 0;

                totalQuantity = Math.Min(storage.GetQuantity(item.ItemID) / item.Quantity, totalQuantity);
            }

            return totalQuantity;
        }

        /// <summary>
        /// Returns how many canteen customers list itemConfig, or 0 if none do. Every call rebuilds
        /// the whole tally with a fresh entity query.
        /// </summary>
        public static int GetPreferenceProductQuantity(ItemConfig itemConfig)
        {
            var list = GetPreferenceDict();
            foreach (KeyValuePair<ItemConfig, int> pair in list)
            {
                if (pair.Key == itemConfig)
                    return pair.Value;
            }

            return 0;
        }

        /// <summary>
        /// Matches entities that have FoodPreferenceComponent plus a visitor tag or an employee
        /// tag. The list is copied out before the using statements dispose the TempJob array and
        /// the query.
        /// </summary>
        public static List<Entity> GetCanteenCustomers()
        {
            using var customers = ECS.EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new ComponentType[]{ComponentType.ReadOnly<FoodPreferenceComponent>()},
                Any = new []{ComponentType.ReadOnly<VisitorTagComponent>(), ComponentType.ReadOnly<EmployeeTagComponent>()}
            });

            using var array = customers.ToEntityArray(Unity.Collections.Allocator.TempJob);
            return array.Distinct().ToList();
        }

        /// <summary>
        /// Each listed food adds one per customer, so two customers who prefer soup give soup a
        /// count of 2. A food repeated in one list counts each time. Employees are also looked up
        /// through GetVisitorData.
        /// </summary>
        public static IReadOnlyDictionary<ItemConfig, int> GetPreferenceDict()
        {
            var dict = new Dictionary<ItemConfig, int>();
            foreach (var visitor in GetCanteenCustomers())
            {
                var preferenceList = Singleton<BaseNpcDataManager>.Instance.GetVisitorData(visitor).PreferedFood;
                foreach (var item in preferenceList)
                {
                    if (dict.ContainsKey(item))
                    {
                        dict[item] += 1;
                    }
                    else
                    {
                        dict.Add(item, 1);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Cantina jobs keep the Required value their config set. Other jobs get DefaultRequired
        /// scaled by (1 - modifier), truncated to an int and never below 1. Example: default 100
        /// with modifier 0.25 gives 75, default 10 with 0.35 gives 6.5 and then 6, and modifier 1
        /// gives 1.
        /// </summary>
        private static void AdjustRequiredProduction(Entity production, CreateProductionData productionData)
        {
            var em = ECS.EntityManager;

            if (em.HasComponent(production, typeof(CantinaProductionComponent)))
                return;
            
            var progressData = em.GetComponentData<ProductionProgressComponent>(production);
            var defaultProgress = progressData.DefaultRequired;
            var modifier = productionData.MasteryModifier;
            var deltaProgress = (int)Mathf.Max(1.0f, defaultProgress - defaultProgress * modifier);
            progressData.Required = deltaProgress;
            em.SetComponentData(production, progressData);
        }
    }
}
