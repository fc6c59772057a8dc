using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor;
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Visitor;
using Oblelin.Game.Visitor.UI;
using Oblelin.Tests.Framework;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.SaveLoad;
using Oblelin.Tests.Npcs;
using Oblelin.Game;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player;
using Engine.GeneralECS.Runtime.Common;
using UnityEngine;
using Oblelin.Engine;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class MoneyTests
    {
        [Fact]
        public void EarningAndSpendingChangeTheMoneyAndAnnounceOldAndNew()
        {
            using var game = new EconomyGame();
            var changes = EconomyGame.Listen(MoneyEvents.MONEY_CHANGED);

            Assert.True(MoneyHelper.TryAddMoney(100));
            Assert.True(MoneyHelper.TrySpendMoney(30));

            Assert.Equal(70UL, MoneyHelper.CurrentMoney);
            Assert.Equal(new[] { (0UL, 100UL), (100UL, 70UL) }, changes.Select(c => (c.Prev, c.Next)));
        }

        [Fact]
        public void MoneyNeitherGoesBelowZeroNorWrapsPastTheTop()
        {
            using var game = new EconomyGame();
            MoneyHelper.SetMoney(ulong.MaxValue - 10);
            var changes = EconomyGame.Listen(MoneyEvents.MONEY_CHANGED);

            Assert.False(MoneyHelper.TryAddMoney(11));
            Assert.False(MoneyHelper.TrySpendMoney(ulong.MaxValue));

            Assert.Equal(ulong.MaxValue - 10, MoneyHelper.CurrentMoney);
            Assert.Empty(changes);
        }

        [Fact]
        public void SellingToTheTradeDepotPaysTheCostAndIsAnnounced()
        {
            using var game = new EconomyGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            warehouse.Add(new ItemQuantity(wood, 12));
            var sold = EconomyGame.Listen(MerchantEvents.ON_PLAYER_SELL);
            var seller = new OblelinSellItemHelper(warehouse);

            seller.MoveToSellList(seller.ProxyStorage.GetAllItems()[0], 8);
            seller.SellAll();

            Assert.Equal(80UL, MoneyHelper.CurrentMoney);
            Assert.Equal(4, warehouse.GetQuantity(wood.Id));
            Assert.Equal((wood.Id, 8), sold.Select(q => (q.ItemID, q.Quantity)).Single());
        }

        [Fact]
        public void MoreOfASoldItemIsTakenOutOfTheShownStockAndAllOfItComesBack()
        {
            using var game = new EconomyGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            warehouse.Add(new ItemQuantity(wood, 12));
            var seller = new OblelinSellItemHelper(warehouse);

            // Stacks of 10 and 2: 5 of the 10, then 3 more from it, then its last 2 and 1 of the other.
            seller.MoveToSellList(seller.ProxyStorage.GetAllItems().First(s => s.Quantity == 10), 5);
            seller.AddToSellItem(seller.SellList[0], 3);
            Assert.Equal(4, seller.ProxyStorage.GetQuantity(wood.Id));
            seller.AddToSellItem(seller.SellList[0], 3);
            Assert.Equal(1, seller.ProxyStorage.GetQuantity(wood.Id));
            Assert.Equal(11, seller.SellList[0].Quantity);

            seller.RemoveFromSellList(new ItemQuantity(wood, 11));
            Assert.Equal(12, seller.ProxyStorage.GetQuantity(wood.Id));
        }

        [Fact]
        public void AskingForMoreOfASoldItemThanItsLevelHoldsShowsAllThatWasTaken()
        {
            using var game = new EconomyGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            warehouse.Add(new ItemQuantity(wood, 12, 2));
            warehouse.Add(new ItemQuantity(wood, 20));
            var seller = new OblelinSellItemHelper(warehouse);

            // 1 of the level 2 stack of 2, then 15 more: its last 1 and the stack of 10, then none is left at level 2.
            seller.MoveToSellList(seller.ProxyStorage.GetAllItems().First(s => s.CurrentLevel == 2 && s.Quantity == 2), 1);
            seller.AddToSellItem(seller.SellList[0], 15);

            Assert.Equal(12, seller.SellList[0].Quantity);
            Assert.Equal(12, seller.SellList[0].ExtractedItemQuantity.Quantity);
        }

        /// <summary>
        /// A new game's base camp: the player builds the depot from the build menu, picks a
        /// warehouse stack (the resource point's wood) in its console's sell window and sells a
        /// unit of it for its cost.
        /// </summary>
        [Fact]
        public void TheDepotBuiltFromTheBuildMenuSellsAPickedUnitForItsCost()
        {
            using var game = new PlayedGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            Earn.Planks(1);
            Entity depot = BuildMenu.Build(1, 6, 3f, 5f);
            int woods = warehouse.GetQuantity(wood.Id);
            ulong money = MoneyHelper.CurrentMoney;
            var console = BuildMenu.Interact<OpenSellUIInteractionExecutor>(depot);

            OblelinSellWindowUI window = Hud.Window<OblelinSellWindowUI>();
            var stacks = Hud.Stacks(window, "m_storageItemView");
            InventoryItemUI woodStack = Enumerable.Range(0, stacks.Count).Select(i => stacks[i].GetComponent<InventoryItemUI>())
                .First(stack => stack.Data.ItemConfigId == wood.Id);
            ((OblelinButton)TestGame.Get(woodStack, "m_oblelinButton")).OnClick.Invoke();
            ((OblelinButton)TestGame.Get(TestGame.Get(window, "m_sellListUI"), "m_sellButton")).OnClick.Invoke();
            Assert.Equal(money + 10UL, MoneyHelper.CurrentMoney);
            Assert.Equal(woods - 1, warehouse.GetQuantity(wood.Id));
            BuildMenu.Close(console, window);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A new game's base camp where the day's visitors are housed in the shop's aura; at
        /// the shop's console the player picks a warehouse stack (the resource point's wood),
        /// which goes one at a time onto its shelves. Overnight a visitor buys it from the shelf
        /// and the money comes in, beside the night's rent.
        /// </summary>
        [Fact]
        public void AVisitorHousedInTheShopsAuraBuysFromItsStockedShelvesOvernight()
        {
            using var game = new PlayedGame();
            (Entity kiosk, Entity[] visitors) = VisitorsHousedInTheAuraOf(1, 5, Activity.Shopping);
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            int woods = warehouse.GetQuantity(wood.Id);
            IStorage shop = InventorySystem.Instance.GetStorage(StorageType.ShopInventory);
            Stock(kiosk, window => Assert.Equal(shop.MaxCapacity, ((ListView)TestGame.Get(window, "m_shopShelfList")).Count));
            Assert.Equal(1, shop.GetQuantity(wood.Id));
            Assert.Equal(woods - 1, warehouse.GetQuantity(wood.Id));
            ulong money = MoneyHelper.CurrentMoney;
            BuildMenu.NextDay();

            // The shop's selling price is the cost and a fifth: 12.
            Assert.Equal(0, shop.GetQuantity(wood.Id));
            Assert.Equal(money + 12UL + Rent(), MoneyHelper.CurrentMoney);
            var sold = Assert.Single(ECS.GetDynamicBuffer<EndOfDayPurchaseResult>(Singleton<EndOfDayPurchaseResult>()).AsNativeArray());
            Assert.Equal(kiosk, sold.Building);
            Assert.Contains(sold.Visitor, visitors);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// At the shop's console the player picks the warehouse's wood stack, which goes one at a
        /// time onto the shelves; the window, looked at, is closed.
        /// </summary>
        internal static void Stock(Entity kiosk, System.Action<VisitorShopUI> look = null)
        {
            var console = BuildMenu.Interact<OpenShopUIInteractionExecutor>(kiosk);
            VisitorShopUI window = Hud.Window<VisitorShopUI>();
            look?.Invoke(window);
            var stacks = Hud.Stacks(window, "m_inventoryView");
            InventoryItemUI woodStack = Enumerable.Range(0, stacks.Count).Select(i => stacks[i].GetComponent<InventoryItemUI>())
                .First(stack => stack.Data.ItemConfigId == EconomyGame.Item("Wood").Id);
            ((OblelinButton)TestGame.Get(woodStack, "m_oblelinButton")).OnClick.Invoke();
            BuildMenu.Close(console, window);
        }

        /// <summary>
        /// Overnight each housed visitor takes the shelf's items dearest first, its wished ones
        /// last at the wish bonus, as many as its wealth (150 at level 1) pays for.
        /// </summary>
        [Fact]
        public void OvernightVisitorsBuyDearestFirstTheirWishesLastAtTheBonusWithinTheirWealth()
        {
            using var game = new PlayedGame();
            (Entity kiosk, Entity[] visitors) = VisitorsHousedInTheAuraOf(1, 5, Activity.Shopping);
            IStorage shop = InventorySystem.Instance.GetStorage(StorageType.ShopInventory);
            shop.Add(new ItemQuantity(EconomyGame.Item("Wood"), 10));
            shop.Add(new ItemQuantity(EconomyGame.Item("Vest"), 1));
            foreach (Entity visitor in visitors)
            {
                ECS.GetDynamicBuffer<VisitorWishListElementData>(visitor).Add(new VisitorWishListElementData { Id = EconomyGame.Item("Wood").Id });
            }
            ulong money = MoneyHelper.CurrentMoney;
            BuildMenu.NextDay();

            // The first: the vest (50 * 1.2 = 60), then wished wood at 12 * 1.25 = 15, six for the
            // 90 left; the second: the four wood left.
            var sold = ECS.GetDynamicBuffer<EndOfDayPurchaseResult>(Singleton<EndOfDayPurchaseResult>()).AsNativeArray().ToArray();
            Assert.Equal(new[] { 60, 90, 60 }, sold.Select(s => s.SellingPrice));
            Assert.Equal(new[] { 1, 6, 4 }, sold.Select(s => s.Item.Quantity));
            Assert.Equal(sold[0].Visitor, sold[1].Visitor);
            Assert.NotEqual(sold[0].Visitor, sold[2].Visitor);
            Assert.Equal(money + 210UL + Rent(), MoneyHelper.CurrentMoney);
            Assert.Equal(0, shop.GetQuantity(EconomyGame.Item("Wood").Id));
        }

        /// <summary>
        /// The new game's player builds the landing pad, the dormitory, the building of the build
        /// menu's category and key (the kiosk, the cantina) beside it within its activity aura's
        /// reach, the headquarters and a generator from the build menu and lands the day's ship,
        /// whose visitors the dormitory houses, in the building's aura; what the player does at
        /// the built building before the ship lands is the given action's.
        /// </summary>
        internal static (Entity building, Entity[] visitors) VisitorsHousedInTheAuraOf(int category, int key, Activity activity, System.Action<Entity> beforeTheShipLands = null)
        {
            Entity pad = VisitorShipTests.LandingPad();
            Earn.Planks(4);
            Entity dormitory = BuildMenu.Build(1, 8, 7f, 5f);
            Entity building = BuildMenu.Build(category, key, 11f, 5f);
            BuildMenu.Build(1, 1, 3f, 9f);
            BuildMenu.Build(2, 1, 7f, 9f);
            beforeTheShipLands?.Invoke(building);
            Entity[] visitors = VisitorShipTests.Passengers(VisitorShipTests.LandTheDaysShip(pad));
            PlayedGame.RunUntil(() => visitors.All(v => ECS.Has<LivingComponent>(v)));
            Assert.Equal(activity, Assert.Single(ECS.GetDynamicBuffer<ActivityComponent>(dormitory).AsNativeArray()).ActivityType);
            return (building, visitors);
        }

        /// <summary>
        /// A new game's base camp: the day's merchant ship (merchants come once the base camp is
        /// reached) is landed from the pad's console; the merchant steps out and waits, then takes
        /// the slot of the market the player builds from the build menu's commerce category. The
        /// player walks to him, carts his offer in his shop and buys it with what the depot's sales
        /// earned. When his stay ends he leaves with his ship and frees the market's slot. He is
        /// named as the visitors are, a first and a last name.
        /// </summary>
        [Fact]
        public void AMerchantLandedTakesTheMarketsSlotAndIsBoughtFrom()
        {
            using var game = new PlayedGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            Entity pad = VisitorShipTests.LandingPad();
            // The days end (the first at the resource point, for the pad's planks) until the
            // second's end brings him.
            while (ECS.GetExistingSystem<Oblelin.Game.Phase.DaySystem>().CurrentDay < 2)
            {
                BuildMenu.NextDay();
            }
            var console = BuildMenu.Interact<LandingPadInteractionExecutor>(pad);
            LandingPadWindowUI padWindow = Hud.Window<LandingPadWindowUI>();
            var waiting = (ListView)TestGame.Get(TestGame.Get(padWindow, "m_shipListView"), "m_pendingShipListView");
            LandingPadShipListElement merchantShip = Enumerable.Range(0, waiting.Count).Select(i => (LandingPadShipListElement)waiting[i])
                .Single(ship => ship.ShipData is MerchantShipDataPack);
            ((OblelinButton)TestGame.Get(merchantShip, "m_button")).OnClick.Invoke();
            ((OblelinButton)TestGame.Get(TestGame.Get(padWindow, "m_landShipInfoListView"), "m_acceptButton")).OnClick.Invoke();
            BuildMenu.Close(console, padWindow);
            Entity merchant = VisitorShipTests.Passengers(((MerchantShipDataPack)merchantShip.ShipData).ShipEntity).Single();
            PlayedGame.RunUntil(() => ECS.HasObject<UnityInstanceComponent>(merchant));
            Assert.False(ECS.Has<HasMarketPlaceSlotComponent>(merchant));
            Assert.Matches(@"^\S+ \S+$", ECS.GetObject<EntityNameComponent>(merchant).Name);

            Earn.Planks(1);
            var categories = (System.Array)TestGame.Get(UIManager.Instance.CurrentScreen.GetComponentInChildren<BasePlanningUI>(true), "m_buildingCategories");
            int commerce = 1 + System.Array.FindIndex(categories.Cast<object>().ToArray(), c => ((BuildingGroupConfig)TestGame.Get(c, "Config")).GroupType == BuildingGroupType.Commerce);
            Entity market = BuildMenu.Build(commerce, 1, 9f, 5f);
            PlayedGame.RunUntil(() => ECS.Has<HasMarketPlaceSlotComponent>(merchant));
            Assert.Equal(market, ECS.Get<HasMarketPlaceSlotComponent>(merchant).MarketPlaceSlot);
            Assert.Equal(merchant, ECS.Get<HasMerchantComponent>(market).Merchant);

            // The money for his offer, earned at the depot.
            Earn.Money(10);
            ulong money = MoneyHelper.CurrentMoney;
            int woods = warehouse.GetQuantity(wood.Id);
            var shop = ECS.GetObject<UnityInstanceComponent>(merchant).Instance.GetComponentInChildren<MerchantInteractExecutor>();
            var interactable = shop.GetComponent<InteractableObject>();
            InteractionTests.WalkUpTo(interactable);
            bool finished = false;
            shop.OnFinished += () => finished = true;
            Oblelin.Tests.Combat.TripTests.Press(InputManager.General.Interact);
            MerchantShopWindowUI window = Hud.Window<MerchantShopWindowUI>();
            var offers = (ListView)TestGame.Get(window, "m_sellItemListView");
            Assert.Equal(1, offers.Count);
            ((OblelinButton)TestGame.Get(offers[0], "m_button")).OnClick.Invoke();
            ((OblelinButton)TestGame.Get(window, "m_buyButton")).OnClick.Invoke();
            Assert.Equal(money - 10, MoneyHelper.CurrentMoney);
            Assert.Equal(woods + 1, warehouse.GetQuantity(wood.Id));
            Assert.Equal(1, ECS.GetDynamicBuffer<SellItemComponent>(merchant)[0].Item.CurrentAmount);
            Hud.Close(window, () => finished);

            BuildMenu.NextDay();
            BuildMenu.NextDay();
            Assert.False(merchant.Exists());
            Assert.False(ECS.Has<HasMerchantComponent>(market));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The night's rent, which the visitors housed in a powered dormitory pay beside their
        /// purchases and meals.
        /// </summary>
        internal static ulong Rent()
        {
            return (ulong)ECS.GetDynamicBuffer<EndOfDayVisitorHousingData>(Singleton<EndOfDayVisitorHousingData>()).AsNativeArray().ToArray().Sum(r => (long)r.Price);
        }

        private static Entity Singleton<T>() where T : struct, IBufferElementData
        {
            return ECS.EntityManager.CreateEntityQuery(typeof(T)).GetSingletonEntity();
        }
    }
}
