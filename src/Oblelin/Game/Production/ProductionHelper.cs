/*
 * Static helpers for production entities: boosting progress with action points, counting how many
 * crafts stored stock allows, reading, extending and reordering production queues, manual farm
 * collection, and mapping a production to its recycle kind or mastery type. A production's Parent
 * is a module, and the module's Parent is the building. A module's queue is its active production
 * (ActiveProductionComponent) followed by its QueuedProduction buffer. GetQueue, AddRecycleToQueue
 * and ReorderProduction all index that combined order.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game.Building.Farmhouse;
using Oblelin.Game.Item;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Oblelin.Game.ActionPoint;

namespace Oblelin.Game.Production
{
    public static class ProductionHelper
    {
        /// <summary>
        /// Highest Counter a merged non-equipment recycle entry may reach in AddRecycleToQueue; one
        /// more item beyond it starts a new queue entry.
        /// </summary>
        public static readonly int ITEM_CRAFT_LIMIT = 10;
        
        public static readonly int EQUIPMENT_CRAFT_LIMIT = 1;

        /// <summary>
        /// Only checks that some action points remain, not that they cover the boost cost from
        /// GetBoostAP.
        /// </summary>
        public static bool CanSmartBoostProduction()
        {
            return Singleton<ActionPointManager>.Instance.CurrentActionPoints != 0;
        }
        
        /// <summary>
        /// Completes the production in one step by adding exactly the missing progress. When
        /// nothing is missing it returns before spending, so no action points go to a finished
        /// production.
        /// </summary>
        public static void SmartBoostProduction(Entity production)
        {
            var building = ECS.Get<Parent>(production);
            var productionProgressComponent = ECS.Get<ProductionProgressComponent>(production);
            
            GetBoostProduction(production, out var actionPoints, out var productionPoints);

            if (productionPoints == 0)
            {
                return;
            }
            
            SpendActionPoints(actionPoints);
            // Example: Required 50 and Current 35 adds 15, bringing Current to 50, for the
            // config's flat BoostCost.
            productionProgressComponent.Current += productionPoints;
            ECS.Set(production, productionProgressComponent);
        }
        
        /// <summary>
        /// Reports the cost and gain of a boost: the config's BoostCost and the missing progress,
        /// Required minus Current, which is zero for a finished production.
        /// </summary>
        public static void GetBoostProduction(Entity production, out uint actionPoints, out int productionPoints)
        {
            var productionProgressComponent = ECS.Get<ProductionProgressComponent>(production);
            var productionConfig = ECS.GetConfig<ProductionConfig>(production);
            
            actionPoints = productionConfig.BoostCost;
            productionPoints = productionProgressComponent.Required - productionProgressComponent.Current;
        }
        
        public static uint GetBoostAP(Entity production)
        {
            return ECS.GetConfig<ProductionConfig>(production).BoostCost;
        }
        
        /// <summary>
        /// Takes stock divided by needed quantity for each required item, using integer division,
        /// and keeps the smallest. Example: 7 of an item needing 3 gives 2, and 10 of one needing 2
        /// gives 5, so the result is 2. An empty list returns int.MaxValue, and a Quantity of zero
        /// throws DivideByZeroException.
        /// </summary>
        public static int GetMaxAvailableCraftAmount(IStorage inputSource, IReadOnlyList<ItemQuantity> requiredItems)
        {
            int result = int.MaxValue;

            for (int i = 0; i < requiredItems.Count; i++)
            {
                int future = inputSource.GetQuantity(requiredItems[i].ItemID.IfItemConfigIdMatch()) / requiredItems[i].Quantity;

                if (future < result)
                {
                    result = future;

                    if (result == 0)
                    {
                        break;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Counts the building's ChildEntityGroup entries that hold an ActiveProductionComponent;
        /// HasActiveProduction is true when this is above zero.
        /// </summary>
        public static int GetActiveProductionCount(Entity building)
        {
            int count = 0;
            var buffer = ECS.GetDynamicBuffer<ChildEntityGroup>(building);
            
            for (int i = 0; i < buffer.Length; i++)
            {
                if (ECS.Has<ActiveProductionComponent>(buffer[i]))
                {
                    count++;
                }
            }

            return count;
        }
        
        public static bool HasActiveProduction(Entity building)
        {
            return GetActiveProductionCount(building) > 0;
        }

        /// <summary>
        /// Only productions with EnergyOutputComponent report energy; otherwise the out value is
        /// zero and the result false.
        /// </summary>
        public static bool TryGetProducedEnergy(Entity production, out int producedEnergy)
        {
            if (ECS.Has<EnergyOutputComponent>(production))
            {
                producedEnergy = ECS.Get<EnergyOutputComponent>(production).Value;
                return true;
            }

            producedEnergy = 0;
            return false;
        }

        /// <summary>
        /// Only tags the production with ProductionCancelComponent; no queue or progress is changed
        /// here.
        /// </summary>
        public static void CancelProduction(Entity production)
        {
            ECS.Add<ProductionCancelComponent>(production);
        }

        /// <summary>
        /// Checks the tags in a fixed order, Disassemble, then Salvage, then ProduceElectricity, so
        /// an entity with several tags gets the first match; null means it is not a recycle
        /// production.
        /// </summary>
        public static RecycleType? GetRecycleType(Entity entity)
        {
            if (ECS.Has<DisassembleProductionComponent>(entity))
            {
                return RecycleType.Disassemble;
            }
            
            if (ECS.Has<SalvageProductionComponent>(entity))
            {
                return RecycleType.Salvage;
            }
            
            if (ECS.Has<EnergyOutputComponent>(entity))
            {
                return RecycleType.ProduceElectricity;
            }

            return null;
        }

        private static void DispatchMasteryPointsReceived(NonCombatMasteryType masteryType, int pointsAmount)
        {
            var playerEntity = Singleton<GameData>.Instance.PlayerEntity;
            var triple = (playerEntity, masteryType, pointsAmount);
            
            MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED.Broadcast((triple.playerEntity, triple.masteryType, triple.pointsAmount), playerEntity);
        }
        
        private static void SpendActionPoints(uint pointsAmount)
        {
            Singleton<ActionPointManager>.Instance.SpendActionPoint(pointsAmount);
        }
        
        /// <summary>
        /// The three recycle tags that GetRecycleType checks count as Extraction, farming counts as
        /// Gathering, and everything else falls back to Production.
        /// </summary>
        public static NonCombatMasteryType GetProductionMasteryType(this Entity production)
        {
            if (ECS.Has<DisassembleProductionComponent>(production) || ECS.Has<SalvageProductionComponent>(production) || ECS.Has<EnergyOutputComponent>(production))
            {
                return NonCombatMasteryType.Extraction;
            }
            
            if (ECS.Has<FarmingProductionComponent>(production))
            {
                return NonCombatMasteryType.Gathering;
            }
            
            return NonCombatMasteryType.Production;
        }

        /// <summary>
        /// Only buildings of type Production apply the player's Production mastery modifier: points
        /// times one minus the modifier, floored at 1 and truncated to int. Example: 20 with a
        /// modifier of 0.33 gives 13.4, returned as 13; a modifier of 1 or more gives 1.
        /// </summary>
        public static int GetRequiredProduction(ProductionConfig config, Entity building)
        {
            var production = config.RequiredProduction;
            var productionType = ECS.Get<ProductionBuildingComponent>(building).Type;
            
            if (productionType != ProductionBuildingType.Production)
            {
                return production;
            }
            
            var productionModifier = NonCombatMasteryHelper.GetMasteryModifier(Singleton<GameData>.Instance.PlayerEntity, building, NonCombatMasteryType.Production);
            
            return (int) Mathf.Max(1f, production - production * productionModifier);
        }

        /// <summary>
        /// Walks two Parent links, from production to module to building.
        /// </summary>
        public static Entity GetBuildingEntity(this Entity production)
        {
            return ECS.Get<Parent>(ECS.Get<Parent>(production).Value).Value;
        }
        
        public static uint GetCollectCost(Entity production)
        {
            return ECS.GetConfig<FarmingConfig>(production).GatheringStaminaCost;
        }
        
        /// <summary>
        /// Needs both an affordable FarmingConfig stamina cost and a pending
        /// ManualCollectionComponent; the cost check comes first.
        /// </summary>
        public static bool CanManuallyCollect(Entity production)
        {
            var cost = GetCollectCost(production);
            
            if (!Singleton<ActionPointManager>.Instance.CanSpendActionPoint(cost))
            {
                return false;
            }
            
            return ECS.Has<ManualCollectionComponent>(production);
        }
        
        /// <summary>
        /// Spends the stamina cost and creates output for the pending amount through
        /// ProductionProgressSystem. It then swaps ManualCollectionComponent for
        /// ProductionCompleteComponent, so the same harvest cannot be collected twice.
        /// </summary>
        public static void ManualCollection(Entity production)
        {
            var cost = ECS.GetConfig<FarmingConfig>(production).GatheringStaminaCost;
            var progressChangeSystem = ECS.GetExistingSystem<ProductionProgressSystem>();
            var amount = ECS.Get<ManualCollectionComponent>(production).Amount;
            
            Singleton<ActionPointManager>.Instance.SpendActionPoint(cost);
            progressChangeSystem.CreateOutput(production, amount);
            ECS.Remove<ManualCollectionComponent>(production);
            ECS.Add<ProductionCompleteComponent>(production);
        }
        
        /// <summary>
        /// Puts the active production, if any, at index 0, followed by each QueuedProduction entry;
        /// the capacity of 10 is only an initial size.
        /// </summary>
        public static List<Entity> GetQueue(Entity module)
        {
            var productions = new List<Entity>(10);
            
            if (ECS.Has<ActiveProductionComponent>(module))
            {
                productions.Add(ECS.Get<ActiveProductionComponent>(module).Value);
            }

            var queued = ECS.GetDynamicBuffer<QueuedProduction>(module);

            for (int i = 0; i < queued.Length; i++)
            {
                productions.Add(queued[i].Value);
            }
            
            return productions;
        }
        
        /// <summary>
        /// Returns false only when a new entry is needed and CheckQueueSize refuses it. Equipment
        /// always gets its own entry; other items merge into the last entry when it handles the
        /// same item.
        /// </summary>
        public static bool AddRecycleToQueue(Entity module, ItemQuantity inputItem)
        {
            var queue = GetQueue(module);

            //if item count and queue size are not limited, we add to previous element restrict to 10
            //else we create a new queue element
            
            if (inputItem.Config.ItemType != ItemType.Equipment && queue.Count > 0)
            {
                var lastProduction = queue[queue.Count - 1];
                var productionConfig = ECS.GetConfig<ProductionConfig>(lastProduction);
                var productionCount = ECS.Get<ProductionCountComponent>(lastProduction).Counter;
                var canBeDisassembled = RecyclerHelper.CanItemBeDisassembled(inputItem.ItemID);
                
                // Example: a Counter of 9 becomes 10 and merges, while a Counter of 10 would reach
                // 11 and falls through to a new entry.
                var requiredLimit = productionCount + 1 <= ITEM_CRAFT_LIMIT;
                // For disassemblable items the last entry matches on its first result item;
                // otherwise it matches on its first required item. Each side checks its list is
                // non-empty before indexing.
                var isSameItem = canBeDisassembled ? productionConfig.HasResultItems && productionConfig.FirstResultItem.ItemID == inputItem.ItemID : productionConfig.RequiredItems.Count > 0 && productionConfig.RequiredItems[0].ItemID == inputItem.ItemID;

                if (requiredLimit && isSameItem)
                {
                    CreateProductionHelper.ChangeProductionCount(lastProduction, productionCount + 1);
                    return true;
                }
            }

            // The queue size is checked against the building (the module's Parent) together with
            // the module itself.
            if (!CreateProductionHelper.CheckQueueSize(ECS.Get<Parent>(module).Value, module))
            {
                return false;
            }

            CreateProductionHelper.CreateRecycleProduction(new CreateRecycleProductionData
            {
                Item = inputItem.Config,
                Owner = module,
                Amount = 1,
                InputStorage = StorageType.Warehouse,
                OutputStorage = StorageType.Warehouse
            });
            
            return true;
        }
        
        /// <summary>
        /// Both indexes are GetQueue positions: 0 is the active production, and buffer index i
        /// holds position i + 1. Moves touching position 0 swap the active production and switch
        /// tags through SetQueued and SetActive, so they need an active production and a non-empty
        /// buffer.
        /// </summary>
        public static void ReorderProduction(Entity module, int from, int to)
        {
            if (from == to)
            {
                return;
            }

            var queued = ECS.GetDynamicBuffer<QueuedProduction>(module);
            var entity = Entity.Null;
            
            // Example: queue A,Q0,Q1,Q2 with from 0 and to 2. Inserting A at buffer index 2 gives
            // Q0,Q1,A,Q2; removing index 0 gives Q1,A,Q2; Q0 becomes active. Inserting before
            // removing is why the insert index is to rather than to - 1.
            if (from == 0)
            {
                var cachedActive = ECS.Get<ActiveProductionComponent>(module).Value;
                var cachedActiveDst = queued[0].Value;

                entity = cachedActive;
                queued.Insert(to, new QueuedProduction
                {
                    Value = cachedActive
                });
                queued.RemoveAt(0);
                ECS.Set(module, new ActiveProductionComponent
                {
                    Value = cachedActiveDst
                });
                SetQueued(cachedActive);
                SetActive(cachedActiveDst);
            }
            else 
            {
                // The moved entry becomes active, and the previous active one goes to the front of
                // the buffer, which is position 1.
                if (to == 0)
                {
                    var cachedActive = ECS.Get<ActiveProductionComponent>(module).Value;
                    var cachedQueued = queued[from - 1].Value;
                    
                    entity = cachedQueued;
                    queued.RemoveAt(from - 1);
                    queued.Insert(0, new QueuedProduction
                    {
                        Value = cachedActive
                    });
                    ECS.Set(module, new ActiveProductionComponent
                    {
                        Value = cachedQueued
                    });
                    SetQueued(cachedActive);
                    SetActive(cachedQueued);
                }
                else
                {
                    // Between queued entries only the buffer changes, with indexes shifted by one
                    // for the active slot; no tags are touched.
                    entity = queued[from - 1].Value;
                    
                    var cachedQueued = queued[from - 1].Value;
                    
                    queued.RemoveAt(from - 1);
                    queued.Insert(to - 1, new QueuedProduction
                    {
                        Value = cachedQueued
                    });
                }
            }

            ProductionEvents.BroadcastProductionEvent(module, new ProductionEvents.ReorderEvent(module, entity, from, to));
        }

        /// <summary>
        /// Becoming active clears the queued tag and marks the production ready, not running.
        /// </summary>
        private static void SetActive(Entity production)
        {
            ECS.Remove<ProductionQueuedComponent>(production);
            ECS.Add<ProductionReadyComponent>(production);
        }
        
        /// <summary>
        /// Leaving the active slot clears both the running and ready tags before tagging the
        /// production as queued.
        /// </summary>
        private static void SetQueued(Entity production)
        {
            ECS.Remove<ProductionRunningComponent>(production);
            ECS.Remove<ProductionReadyComponent>(production);
            ECS.Add<ProductionQueuedComponent>(production);
        }
    }
}
