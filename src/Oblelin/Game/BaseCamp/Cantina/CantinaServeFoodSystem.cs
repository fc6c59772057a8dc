/*
 * Serves cantina food once per day to employees and visitors and records each sale. Each update
 * clears the day's purchase buffer, gives every buyer a food need again, then serves employees
 * before visitors from the cantina storage. Each buyer tries its preferred foods first and then
 * the foods for its level. The sales are stored on a single result entity and their prices added
 * to the player's money. A used module deposit triggers another pass without the reset: buyers
 * that already ate are skipped, and only the sales from that pass are paid.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor.Needs;
using System.Collections.Generic;
using Game.BaseCamp.Cantina.Runtime;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.Cantina
{
    /// <summary>
    /// Within a frame this runs after the production group and before EmployeeHappinessSystem, so
    /// this pass's food state is set before that system updates.
    /// </summary>
    [UpdateBefore(typeof(EmployeeHappinessSystem))]
    [UpdateAfter(typeof(ProductionSystemGroup))]
    public class CantinaServeFoodSystem : SystemBase
    {
        #region Field
        /// <summary>
        /// Entity holding the EndOfDayCantinaPurchaseData buffer; every serving pass, payment and
        /// OnUpdate reads it, so it must be set before any of them runs.
        /// </summary>
        private Entity m_resultEntity;
        private EntityQuery m_cantinaQuery, m_visitorQuery, m_employeeQuery, m_visitorAndEmployeeQuery;

        private readonly CantinaHelper.ReverseLevelComparer m_visitorLevelComparer = new();
        private readonly CantinaHelper.ReverseItemCostComparer m_itemCostComparer = new();
        private readonly CantinaHelper.ReverseItemHappinessComparer m_itemHappinessComparer = new();

        private const string END_OF_DAY_CANTINA_PURCHASE = "CantinaServeFood";
        private const NonCombatMasteryType MASTERY_TYPE = NonCombatMasteryType.Service;
        #endregion Field

        protected override void OnCreate()
        {
            base.OnCreate();

            // Update, and so the daily reset and serving, happens only while a NextDayComponent
            // singleton exists.
            RequireSingletonForUpdate<NextDayComponent>();

            m_cantinaQuery = GetEntityQuery
            (
                ComponentType.ReadOnly<CantinaComponent>()
            );

            m_visitorQuery = GetEntityQuery
            (
                ComponentType.ReadOnly<VisitorTagComponent>(),
                ComponentType.ReadOnly<FoodPreferenceComponent>(),
                ComponentType.ReadOnly<BaseLevelData>()
            );

            m_employeeQuery = GetEntityQuery
            (
                ComponentType.ReadOnly<EmployeeTagComponent>(),
                ComponentType.ReadOnly<FoodPreferenceComponent>(),
                ComponentType.ReadOnly<BaseLevelData>()
            );

            // Matches entities with either tag that also have both components; ResetVisitors uses
            // it to reset everyone who can buy.
            m_visitorAndEmployeeQuery = GetEntityQuery
            (
                new EntityQueryDesc
                {
                    Any = new[]
                    {
                        ComponentType.ReadOnly<VisitorTagComponent>(),
                        ComponentType.ReadOnly<EmployeeTagComponent>()
                    },
                    All = new[]
                    {
                        ComponentType.ReadOnly<FoodPreferenceComponent>(),
                        ComponentType.ReadOnly<BaseLevelData>()
                    }
                }
            );


            // The deposit event runs a serving pass outside OnUpdate; the listener is removed in
            // OnDestroy.
            EventBus.AddListener<Entity>(ProductionEvents.MODULE_DEPOSIT_USED, OnModuleDepositUsed);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EntityManager.DestroyEntity(m_resultEntity);

            EventBus.RemoveListener<Entity>(ProductionEvents.MODULE_DEPOSIT_USED, OnModuleDepositUsed);
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            // Reuses an existing entity with the purchase buffer so there is only one record of
            // the day's sales; otherwise it creates one marked with SaveEntityComponent.
            if (HasSingleton<EndOfDayCantinaPurchaseData>())
            {
                m_resultEntity = GetSingletonEntity<EndOfDayCantinaPurchaseData>();
            }
            else
            {
                m_resultEntity = EntityManager.CreateEntity();
                EntityManager.AddBuffer<EndOfDayCantinaPurchaseData>(m_resultEntity);
                EntityManager.AddComponent<SaveEntityComponent>(m_resultEntity);
            }
        }

        private void OnModuleDepositUsed(Entity module)
        {
            ServeVisitors();
        }

        /// <summary>
        /// Sums the purchases recorded from the given index on, those of the pass that just ran, so
        /// a deposit's re-run does not pay the day's earlier purchases again.
        /// </summary>
        private void ApplyPlayerMoneyChange(int firstUnpaid)
        {
            DynamicBuffer<EndOfDayCantinaPurchaseData> dataBuffer =
                EntityManager.GetBuffer<EndOfDayCantinaPurchaseData>(m_resultEntity);

            ulong moneyEarned = 0;
            // With an empty buffer there is nothing to pay, so no money call is made.
            if (dataBuffer.Length == 0)
            {
                return;
            }

            // Only entries added since firstUnpaid are summed; e.g. with 3 entries before the pass
            // and sales of 10 and 0 added, 10 is paid.
            for (int i = firstUnpaid; i < dataBuffer.Length; i++)
            {
                moneyEarned += (ulong)dataBuffer[i].SellingPrice;
            }

            MoneyHelper.TryAddMoney(moneyEarned);
        }

        private void DispatchMasteryPoints(int price)
        {

            // Employees pay 0, so their meals give no mastery points.
            if (price <= 0)
            {
                return;
            }

            Entity player = GetSingletonEntity<PlayerCharacterComponent>();

            (Entity entity, NonCombatMasteryType type, int amount) = (player, MASTERY_TYPE, price);
            // The player gets the Service points as a float amount, and the cantina buildings get
            // the same points.
            EventBus.Broadcast
            (
                MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED,
                (entity, type, (float)amount),
                player
            );

            NonCombatMasteryHelper.DispatchMasteryPointsToBuildings
            (
                m_cantinaQuery,
                NonCombatMasteryType.Service,
                price
            );
        }

        /// <summary>
        /// One unit for each preference entry, in buffer order; a repeated entry is listed twice.
        /// </summary>
        private List<ItemQuantity> GetPreferredFood(Entity buyer)
        {
            List<ItemQuantity> foodItem = new List<ItemQuantity>();
            DynamicBuffer<FoodPreferenceComponent> favFoodBuffer = EntityManager.GetBuffer<FoodPreferenceComponent>(buyer);

            for (int i = 0; i < favFoodBuffer.Length; ++i)
            {
                ConfigId foodId = favFoodBuffer[i].ItemId;
                foodItem.Add(new ItemQuantity(foodId, 1));
            }

            return foodItem;
        }

        /// <summary>
        /// The level comes from BaseLevelData read as a managed component object, and each config
        /// item for that level is listed once with quantity 1.
        /// </summary>
        private List<ItemQuantity> GetFoodForLevel(Entity buyer)
        {
            List<ItemQuantity> items = new List<ItemQuantity>();

            VisitorGeneratorConfig config = VisitorGeneratorConfig.Instance;
            int level = EntityManager.GetComponentObject<BaseLevelData>(buyer).Level;

            foreach (ItemConfig itemConfig in config.PreferredFoodItems.GetItemsForLevel(level))
            {
                items.Add(new ItemQuantity(itemConfig, 1));
            }

            return items;
        }

        /// <summary>
        /// Takes one unit out of storage, prices it, gives mastery, then logs the sale and marks
        /// what the buyer ate.
        /// </summary>
        private void BuyFood(Entity buyer, Entity aura, IStorage storage, ItemQuantity food, float bonus = 0)
        {
            float bonusFromResearch = 0f;
            bonusFromResearch = ResearchEffectGetter<IncomeModifierComponent>.GetModifier();

            // The aura's parent is used as the cantina credited in the sale and in the price
            // change.
            Entity cantina = EntityManager.GetComponentData<Unity.Transforms.Parent>(aura).Value;
            Entity player = GetSingletonEntity<PlayerCharacterComponent>();
            bool isEmployee = EntityManager.HasComponent<EmployeeTagComponent>(buyer);

            storage.Remove(food);
            // Price is (1 + bonus + research modifier) times the item cost, truncated; e.g. cost
            // 20, bonus 0.5, research 0.1 gives 32. Employees always pay 0.
            var price = isEmployee ? 0 : (int)((1f + bonus + bonusFromResearch) * food.Config.Cost);
            var modifiedPrice = (int)NonCombatMasteryHelper.ModifyServicePrice(player, cantina, price);

            ItemQuantityBlittable buyInformation = new ItemQuantityBlittable
            {
                Id = food.ItemID, Quantity = 1
            };

            DispatchMasteryPoints(modifiedPrice);

            DynamicBuffer<EndOfDayCantinaPurchaseData> dataBuffer =
            EntityManager.GetBuffer<EndOfDayCantinaPurchaseData>(m_resultEntity);
            dataBuffer.Add(new EndOfDayCantinaPurchaseData
            {
                Cantina = cantina,
                Item = buyInformation,
                Visitor = buyer,
                SellingPrice = modifiedPrice
            });

            // IsFavourite is true only when a nonzero bonus is passed, and only the preferred-food
            // path passes one.
            EntityManager.SetComponentData(buyer, new VisitorBuyFoodComponent
            {
                Value = food.ItemID,
                IsFavourite = bonus == 0 ? false : true
            });
        }

        private bool TryBuyPreferedFood(Entity buyer, Entity aura, IStorage storage, IComparer<ItemQuantity> itemComparer)
        {
            List<ItemQuantity> items = GetPreferredFood(buyer);
            // The preferred-food bonus raises the price multiplier in BuyFood.
            var bonusFoodPrice = EconomyConfig.Instance.PreferedFoodBouns;

            // Sorting comes first because SelectFood takes the first item in list order that
            // storage still has.
            items.Sort(itemComparer);
            if (SelectFood(items, storage, out ItemQuantity selectedItem))
            {
                BuyFood(buyer, aura, storage, selectedItem, bonusFoodPrice);
                return true;
            }

            return false;
        }

        private bool TryBuyBestFood(Entity buyer, Entity aura, IStorage storage, IComparer<ItemQuantity> itemComparer)
        {
            List<ItemQuantity> items = GetFoodForLevel(buyer);

            items.Sort(itemComparer);
            if (SelectFood(items, storage, out ItemQuantity selectedItem))
            {
                BuyFood(buyer, aura, storage, selectedItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first item in list order found in storage; an empty list, or no stock for
        /// any item, gives false and a default item.
        /// </summary>
        private bool SelectFood(List<ItemQuantity> itemList, IStorage storage, out ItemQuantity selectedItem)
        {
            selectedItem = default;

            for (int i = 0; i < itemList.Count; i++)
            {
                if (storage.Has(itemList[i]))
                {
                    selectedItem = itemList[i];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks for a cantina aura on the building the buyer lives at, then on the global aura;
        /// with neither, the buyer is not served on this pass.
        /// </summary>
        private bool TryGetActivityAura(Entity visitor, out Entity aura)
        {
            if (EntityManager.HasComponent<LivingComponent>(visitor))
            {
                Entity livingAt = EntityManager.GetComponentData<LivingComponent>(visitor).LivingAt;
                if (CantinaHelper.TryGetActivityAura(livingAt, Activity.Cantina, out aura))
                {
                    return true;
                }
            }

            if (CantinaHelper.TryGetActivityAura(GlobalAura.GetEntity(), Activity.Cantina, out aura))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GotFoodComponent makes later passes skip this buyer until ResetVisitors removes it
        /// again.
        /// </summary>
        private void FinalizeVisitor(Entity visitor)
        {
            EntityManager.AddComponent<GotFoodComponent>(visitor);
            EntityManager.RemoveComponent<FoodNeedComponent>(visitor);
        }

        private void ServeVisitors
        (
            EntityQuery query,
            IComparer<Entity> visitorComparer,
            IComparer<ItemQuantity> itemComparer
        )
        {
            using NativeArray<Entity> agents = query.ToEntityArray(Allocator.TempJob);
            if (agents.Length == 0)
            {
                return;
            }

            IStorage storage = InventorySystem.Instance.GetStorage(StorageType.Cantina);
            // Buyers are ordered by the comparer, so those earlier in the order get first pick of
            // limited stock.
            agents.Sort(visitorComparer);

            for (int i = 0; i < agents.Length; i++)
            {
                Entity visitor = agents[i];
                // Skips buyers fed earlier in the day, which matters for passes run by the deposit
                // event.
                if (EntityManager.HasComponent<GotFoodComponent>(visitor))
                {
                    continue;
                }

                if (TryGetActivityAura(visitor, out Entity aura))
                {
                    if (TryBuyPreferedFood(visitor, aura, storage, itemComparer))
                    {
                        FinalizeVisitor(visitor);
                        continue;
                    }

                    // Reached only when no preferred food is in stock; a buyer who gets neither
                    // keeps FoodNeedComponent.
                    if (TryBuyBestFood(visitor, aura, storage, itemComparer))
                    {
                        FinalizeVisitor(visitor);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Clears each buyer's last meal, gives it a food need again, and drops the fed marker so
        /// it can buy again.
        /// </summary>
        private void ResetVisitors()
        {
            using NativeArray<Entity> visitors = m_visitorAndEmployeeQuery.ToEntityArray(Allocator.TempJob);
            for (int i = 0; i < visitors.Length; i++)
            {
                Entity visitor = visitors[i];
                EntityManager.SetComponentData<VisitorBuyFoodComponent>(visitor, default);
                EntityManager.AddComponent<FoodNeedComponent>(visitor);
                EntityManager.RemoveComponent<GotFoodComponent>(visitor);
            }
        }

        private void ServeVisitors()
        {
            // Buffer length before serving, so the payment covers only this pass's sales.
            int firstUnpaid = EntityManager.GetBuffer<EndOfDayCantinaPurchaseData>(m_resultEntity).Length;
            // Employees are served before visitors, ranking foods by happiness, so they pick from
            // stock first; visitors rank foods by cost.
            ServeVisitors(m_employeeQuery, m_visitorLevelComparer, m_itemHappinessComparer);
            ServeVisitors(m_visitorQuery, m_visitorLevelComparer, m_itemCostComparer);
            ApplyPlayerMoneyChange(firstUnpaid);
        }

        protected override void OnUpdate()
        {
            // Clearing first makes firstUnpaid 0, so the whole day's sales are paid, and the reset
            // lets everyone buy again.
            EntityManager.GetBuffer<EndOfDayCantinaPurchaseData>(m_resultEntity).Clear();
            ResetVisitors();
            ServeVisitors();
        }
    }
}
