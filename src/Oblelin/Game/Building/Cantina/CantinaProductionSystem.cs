/*
 * Fills a production module's dish queue when a module deposit is used. The event handler checks
 * that the module has an autofill marker, a production list, a queue and a parent building. It
 * then works out the budget: the building's generated production minus work already queued, plus
 * the free queue slots. Employee orders are served first and visitor orders second, each crafting
 * enough to cover missing cantina stock within the budget. Any budget and slots left go to the
 * listed dishes in comparer order, one unit at a time. The order dictionaries shrink as
 * productions are created.
 */
using System;
using System.Collections.Generic;
using Game.BaseCamp.Cantina.Runtime;
using JetBrains.Annotations;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.Building.Cantina
{
    /// <summary>
    /// System that tracks dish order and creates them as needed
    /// </summary>
    [UpdateAfter(typeof(ProductionSystemGroup))]
    public partial class CantinaProductionSystem : MainThreadSystemBase
    {
        /// <summary>
        /// One unit is queued when an order is already covered by stock, and each best-available
        /// pass adds one unit per dish.
        /// </summary>
        private const int DEFAULT_ADD_AMOUNT = 1;

        /// <summary>
        /// Loaded once from the object database and searched linearly to map an item back to the
        /// dish that produces it.
        /// </summary>
        private static readonly IReadOnlyCollection<DishConfig> s_dishConfigs = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<DishConfig>();
        /// <summary>
        /// Pending dish counts per dish config, reduced by ProcessOrders as productions are
        /// created.
        /// </summary>
        private readonly Dictionary<DishConfig, int> m_visitorOrders = new Dictionary<DishConfig, int>();
        private readonly Dictionary<DishConfig, int> m_employeeOrders = new Dictionary<DishConfig, int>();
        /// <summary>
        /// Holds the (dish, amount) pairs created in one ProcessOrders pass; they are applied only
        /// after the loop because a dictionary cannot be changed while it is enumerated.
        /// </summary>
        private readonly List<(DishConfig config, int amount)> m_changeList = new List<(DishConfig config, int amount)>();
        private readonly CantinaHelper.ReverseRarityComparer m_rarityComparer = new CantinaHelper.ReverseRarityComparer();

        private GeneratedProductionSystem m_generatedProductionSystem;
        private EntityQuery m_visitorQuery;
        private EntityQuery m_employeeQuery;

        protected override void OnCreate()
        {
            base.OnCreate();
            RequireSingletonForUpdate<NextDayComponent>();
            m_generatedProductionSystem = ECS.GetExistingSystem<GeneratedProductionSystem>();
            
            m_visitorQuery = GetEntityQuery(
                ComponentType.ReadOnly<VisitorTagComponent>(), 
                ComponentType.ReadOnly<FoodPreferenceComponent>()
                );
            m_employeeQuery = GetEntityQuery(
                ComponentType.ReadOnly<EmployeeTagComponent>(), 
                ComponentType.ReadOnly<FoodPreferenceComponent>()
                );

            // Autofill is driven by this event rather than by an update loop; the listener is
            // removed in OnDestroy so a destroyed system stops receiving it.
            EventBus.AddListener<Entity>(ProductionEvents.MODULE_DEPOSIT_USED, OnModuleDepositUsed);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<Entity>(ProductionEvents.MODULE_DEPOSIT_USED, OnModuleDepositUsed);
        }

        private void OnModuleDepositUsed(Entity module)
        {
            if (!CanBeFilled(module))
                return;
            
            AutoFillQueue(module);
        }

        /// <summary>
        /// Fills the queue with ordered dishes first, then with the best available ones
        /// </summary>
        private void AutoFillQueue(Entity module)
        {
            
            // The module's parent is the building that holds the staff, the generated production
            // and the queue size.
            Entity building = EntityManager.GetComponentData<Parent>(module).Value;
			var buffer = EntityManager.GetBuffer<QueuedProduction>(module);
			
			if (!CanAutofillQueue(building, module, buffer, out int availableSlots, out int availableProduction))
	            return;

            ProcessOrders(m_employeeOrders, module, ref availableProduction, ref availableSlots);

            // Each stage stops once either the production budget or the free slots run out.
            if (availableProduction <= 0 || availableSlots <= 0)
	            return;
            
            ProcessOrders(m_visitorOrders, module, ref availableProduction, ref availableSlots);

            if (availableProduction <= 0 || availableSlots <= 0)
	            return;
            
            // Passes repeat until one adds nothing; without that stop, a pass that finds no
            // affordable unlocked dish would loop forever.
            bool filledIn = true;
            while (filledIn && availableProduction > 0 && availableSlots > 0)
            {
	            filledIn = FillInWithBestAvailable(module, ref availableProduction, ref availableSlots);
            }

		}

        /// <summary>
        /// Example: generated 20 minus 12 queued leaves 8; a queue size of 4 with 3 entries leaves
        /// 1 slot, so this returns true. Without staff, or with no budget or no slots, it returns
        /// false.
        /// </summary>
        private bool CanAutofillQueue(Entity building, Entity module, DynamicBuffer<QueuedProduction>  queuedProduction, out int availableSlots, out int availableProduction)
        {
	        availableSlots = 0;
			availableProduction = 0;

            bool hasStaff = JobSystemHelper.HasStaffAssigned(building);
            if (!hasStaff)
                return false;
            
            availableProduction = m_generatedProductionSystem.GetGeneratedProduction(building);
            
            //substract all the remaining production work that is already queued and not yet completed
			int queuedProductionPoints = GetQueuedTotalRequiredProduction(module, queuedProduction);
			availableProduction -= queuedProductionPoints;
            

			if (availableProduction <= 0)
				return false;
            
            int queueAmount = queuedProduction.Length;
			var productionBuilding = EntityManager.GetComponentData<ProductionBuildingComponent>(building);
            availableSlots = productionBuilding.DefaultQueueSize - queueAmount;
            

			if (availableSlots <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the first dish, in database order, whose result items include the item.
        /// </summary>
        private DishConfig GetDishWithOutput(ConfigId itemConfig)
		{
			foreach (var dishConfig in s_dishConfigs!)
			{
				foreach (var item in dishConfig.ResultItems)
				{
					if (item.ItemID == itemConfig)
					{
						return dishConfig;
					}
				}
			}


			// Null when no dish makes the item; callers skip such items before using the result
			// as a dictionary key.
			return null;
		}

        /// <summary>
        /// Zero or negative when cantina storage already holds enough; for example, 3 ordered with
        /// 5 stored gives -2.
        /// </summary>
        private int GetMissingAmount(DishConfig config, int orderedAmount)
		{
			ItemQuantity uniqueOutput = config.FirstResultItem;
			
			var quantity = InventorySystem.Instance.GetStorage(StorageType.Cantina).GetQuantity(uniqueOutput);
			int totalMissing = orderedAmount - quantity;

			return totalMissing;
		}

		/// <summary>
		/// Adds one order per food preference entry, so two visitors preferring the same dish add 2
		/// to that dish.
		/// </summary>
		private void CollectVisitorOrders(EntityQuery query, Dictionary<DishConfig, int> orders)
		{
			using (NativeArray<Entity> visitors = query.ToEntityArray(Allocator.TempJob))
			{
				for (int i = 0; i < visitors.Length; i++)
				{
					var preferences = EntityManager.GetBuffer<FoodPreferenceComponent>(visitors[i]);
					for (int j = 0; j < preferences.Length; j++)
					{
						var food = preferences[j].Item;
						var dish = GetDishWithOutput(food.Id);
						if (dish == null)
							continue;
						if (orders.TryGetValue(dish, out var count))
						{
							orders[dish] = count + 1;
						}
						else
						{
							orders.Add(dish, 1);
						}
					}
				}
			}
		}

		private void ProcessOrders(Dictionary<DishConfig, int> orders, Entity module, ref int production, ref int slots)
		{
			m_changeList.Clear();
			var productionList = EntityManager.GetComponentObject<ProductionListComponent>(module);
			foreach (KeyValuePair<DishConfig, int> pair in orders)
			{
				var config = pair.Key;
				var amount = pair.Value;

				// Orders for dishes this module cannot make, or that are still locked, stay in the
				// dictionary unchanged.
				if (!productionList.Has(config) | !config.UnlockRequirements.AreAllRequirementsMet())
					continue;
                
				int requiredProduction = config.RequiredProduction;
				// Integer division: with 10 production and a dish needing 3, maxCraftable is 3 and
				// 1 point is left over.
				int maxCraftable = production / requiredProduction;
				if (maxCraftable <= 0)
					continue;


				var totalMissing = GetMissingAmount(config, amount);


				// With 5 missing and maxCraftable 3, craft is 3 and production drops from 10 to 1;
				// when nothing is missing, one unit is still queued. Each created production uses
				// one slot, whatever its amount.
				int craft = totalMissing <= 0 ? DEFAULT_ADD_AMOUNT : Mathf.Min(maxCraftable, totalMissing);
                
				
				if (!CreateProduction(module, config, craft))
					continue;
				
				m_changeList.Add((config, craft));
				production -= requiredProduction * craft;
				slots--;

				if (production <= 0) break;
				if (slots <= 0) break;
			}
			
			// Subtracts the crafted amounts and removes orders that reach zero or below.
			ApplyChangeList(orders, m_changeList);
		}

		private bool CreateProduction(Entity module, ProductionConfig config, int amount)
		{
			// Dishes take their inputs from the warehouse and put their results into cantina
			// storage, which GetMissingAmount reads.
			var createData = new CreateProductionData
			{
				Config = config,
				Owner = module,
				Amount = amount,
				InputStorage = StorageType.Warehouse,
				OutputStorage = StorageType.Cantina,
				
			};




			var production = CreateProductionHelper.CreateProduction(createData);
			// A null entity means creation failed, and callers then skip the dish without spending
			// budget or slots.
			return production != Entity.Null;
		}

		private void ApplyChangeList(Dictionary<DishConfig, int> orders, List<(DishConfig, int)> changes)
		{
			foreach (var change in changes)
			{
				var dish = change.Item1;
				orders[dish] -= change.Item2;
				if (orders[dish] <= 0)
				{
					orders.Remove(dish);
				}
			}
		}

		/// <summary>
		/// Sums the remaining work of the active production, if there is one, and of every queued
		/// production.
		/// </summary>
		private int GetQueuedTotalRequiredProduction(Entity module, DynamicBuffer<QueuedProduction> buffer)
		{
			var points = 0;
			if (EntityManager.HasComponent<ActiveProductionComponent>(module))
			{
				var active = EntityManager.GetComponentData<ActiveProductionComponent>(module);
				points += GetRequiredPoints(active.Value);
			}
			
			for (int i = 0; i < buffer.Length; i++)
			{
				var production = buffer[i].Value;
				points += GetRequiredPoints(production);
			}

			return points;
		}

        private int GetRequiredPoints(Entity production)
        {
	        var progress = EntityManager.GetComponentData<ProductionProgressComponent>(production);
	        var count = EntityManager.GetComponentData<ProductionCountComponent>(production);
	        // Counts remaining points over all repetitions: 3 repetitions needing 4 each with 2
	        // done gives 3*4-2 = 10.
	        return count.Counter * progress.Required - progress.Current;
        }

		private bool FillInWithBestAvailable(Entity module, ref int production, ref int slots)
		{
			var productionList = EntityManager.GetComponentObject<ProductionListComponent>(module);

			// Sorting a copy leaves the order of the component's own list unchanged.
			var configs = new List<ProductionConfig>(productionList.Configs);
			bool filledIn = false;
			configs.Sort(m_rarityComparer);
			foreach (var config in configs)
			{
				// The candidates come from the module's own production list, so unlike
				// ProcessOrders no membership check is needed.
				if (!config.UnlockRequirements.AreAllRequirementsMet())
					continue;
				
				int requiredProduction = config.RequiredProduction;
				int maxCraftable = production / requiredProduction;
				if (maxCraftable <= 0)
					continue;
				
				
				if (!CreateProduction(module, config, DEFAULT_ADD_AMOUNT))
					continue;

				filledIn = true;
				production -= requiredProduction;
				slots--;

				if (production <= 0) break;
				if (slots <= 0) break;
			}

			return filledIn;
		}

        /// <summary>
        /// Later steps use all four components: the marker opts the module in, the list and queue
        /// are read, and the parent gives the building.
        /// </summary>
        private bool CanBeFilled(Entity module)
        {
	        if (!EntityManager.HasComponent<AutofillProductionQueue>(module))
		        return false;
            if (EntityManager.HasComponent<ProductionListComponent>(module) &&
                EntityManager.HasComponent<QueuedProduction>(module))
	            return EntityManager.HasComponent<Parent>(module);

			return false;
		}
	}    
}
