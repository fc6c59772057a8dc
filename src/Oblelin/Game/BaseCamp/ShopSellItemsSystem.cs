/*
 * Simulates visitors buying from a shop inventory during the next-day phase, after building
 * quality has been calculated. On start it reuses or creates a saved entity that holds a
 * PurchaseResult buffer, and it destroys that entity with the system. SellItems orders the shop's
 * items, rolls a purchase chance for each, spends the visitor's wealth on as many units as it can
 * afford, and records each sale. TryGetShoppingActivity finds the entity that provides a visitor's
 * shopping activity.
 */
using Unity.Entities;
using System.Collections.Generic;
using Oblelin.Game.Item;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Database;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor;
using Oblelin.Game.BaseCamp.Economy;
using Unity.Transforms;
using Oblelin.Engine;
using System;
using Oblelin.Engine.Events;
using Oblelin.Engine.Serialization;

namespace Oblelin.Game.BaseCamp
{
    [UpdateAfter(typeof(BuildingQualityCalculationSystem))]
    partial class ShopSellItemsSystem : MainThreadSystemBase
    {
        Entity m_systemEntity;
        #region Methods

        protected override void OnCreate()
        {
            base.OnCreate();
            
            // The system updates only while a NextDayComponent singleton exists.
            RequireSingletonForUpdate<Oblelin.Game.Phase.NextDayComponent>();
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            Entity systemEntity;
            // A loaded entity is reused as it is. Only a newly created entity gets
            // SaveEntityComponent here.
            if(TryGetSingletonEntity<PurchaseResult>(out systemEntity))
            {
                m_systemEntity = systemEntity;
            }
            else
            {
                m_systemEntity = EntityManager.CreateEntity();
                EntityManager.AddComponent<SaveEntityComponent>(m_systemEntity);
                EntityManager.AddBuffer<PurchaseResult>(m_systemEntity);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EntityManager.DestroyEntity(m_systemEntity);
        }

        private void SellItems(Entity visitor, Entity aura, IStorage shopInventory, in DynamicBuffer<VisitorWishListElementData> wishList, int wealthValue, DynamicBuffer<PurchaseResult> purchaseList)
        {
        
            EconomyConfig economyConfig = SingletonScriptableObject<EconomyConfig>.Instance;
            // Only items of tier 3 or lower can be bought.
            List<ItemQuantity> shopItems = shopInventory.GetAllItemCopy().FindAll(x => x.Config.Tier <= 3);
            HashSet<ConfigId> preferedItems = new HashSet<ConfigId>();
            foreach(var id in wishList)
            {
                preferedItems.Add(id.Id);
            }
            // Non-wish-list items come first and wish-list items last, each group sorted by
            // descending cost. For example, costs C 200, B 50 and a wished A 100 are ordered C, B,
            // A.
            shopItems.Sort(new ShopItemComparer(preferedItems));

            // Each purchase spends this remaining budget. Unless wealthValue starts negative, the
            // budget never goes below zero, because a purchase never costs more than the budget.
            int currentValue = wealthValue;
            
            foreach(var item in shopItems)
            {
                bool shouldPrefer = preferedItems.Contains(item.ItemID);
                // Wished items roll against PreferedShoppingProbability and other items against
                // ShoppingProbability. Each item rolls only once because the checks short-circuit.
                bool shouldPrefered = shouldPrefer && UnityEngine.Random.Range(0f, 1f) <= economyConfig.PreferedShoppingProbability;
                bool shouldShop = !shouldPrefer && UnityEngine.Random.Range(0f, 1f) <= economyConfig.ShoppingProbability;
                if(shouldPrefered || shouldShop)
                {
                    int price = ItemPriceHelper.CalcShopSellingPrice(item.Config.Cost);
                    if(shouldPrefer)
                    {
                        // The cast truncates. A price of 40 with a bonus of 0.25 gives 50, and 33
                        // with 0.1 gives (int)36.3, which is 36.
                        price = (int)(price * (1 + economyConfig.PreferedShoppingBouns));
                    }
                    // A free item takes the whole stack. Otherwise integer division gives the
                    // units affordable: a budget of 130 at price 50 gives 2.
                    int count = price == 0 ? item.Quantity : currentValue / price;
                    // The count is capped at the stack size. With one unit in stock, the 130
                    // budget buys 1 unit and keeps 80.
                    int finalCount = count > item.Quantity ? item.Quantity : count;
                    if(finalCount > 0)
                    {
                        // Units are removed from the shop inventory at the item's level.
                        shopInventory.Remove(new ItemQuantity(item.ItemID, finalCount, item.Level));
                        int finalPrice = finalCount * price;
                        currentValue -= finalPrice;
                        purchaseList.Add(new PurchaseResult { 
                            Item = new ItemQuantityBlittable{Id = item.Config.Id, Quantity = finalCount}, 
                            Visitor = visitor, SellingPrice = finalPrice, Aura = aura});

                        if (item.IsWeapon())
                        {
                            // The event carries the listed stack, whose Quantity is the size
                            // before this sale, not finalCount.
                            EventBus.Dispatch(ShopEvents.ON_WEAPON_SOLD, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the provider of the first Shopping activity in the buffer. If there is none, it
        /// returns false and aura stays Entity.Null.
        /// </summary>
        private bool TryGetShoppingActivity(DynamicBuffer<ActivityComponent> activities, out Entity aura)
        {
            aura = Entity.Null;
            foreach(var activity in activities)
            {
                if(activity.ActivityType == Activity.Shopping)
                {
                    aura = activity.ActivityProvider;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns false, with aura set to Entity.Null, when the entity has no activity buffer.
        /// </summary>
        private bool TryGetShoppingActivity(Entity entity, out Entity aura)
        {
            aura = Entity.Null;
            if(EntityManager.HasComponent<ActivityComponent>(entity))
            {
                var activities = EntityManager.GetBuffer<ActivityComponent>(entity);
                return TryGetShoppingActivity(activities, out aura);
            }
            return false;
        }

        #endregion

        #region Nested Classes

        private struct ShopItemComparer : IComparer<ItemQuantity>
        {
            public ShopItemComparer(HashSet<ConfigId> items)
            {
                preferedItems = items;
            }

            /// <summary>
            /// Returning 1 for a wished x places it after an unwished y. Ties within a group are
            /// broken by comparing y's cost with x's, which puts the dearer item first.
            /// </summary>
            public int Compare(ItemQuantity x, ItemQuantity y)
            {
                if(preferedItems.Contains(x.Config.Id) && !preferedItems.Contains(y.Config.Id))
                {
                    return 1;
                }
                if(!preferedItems.Contains(x.Config.Id) && preferedItems.Contains(y.Config.Id))
                {
                    return -1;
                }
                return y.Config.Cost.CompareTo(x.Config.Cost);
            }

            #region Fields

            private HashSet<ConfigId> preferedItems;

            #endregion // Fields
        }

        #endregion // Nested Classes
    }
}
