using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Production;
using Oblelin.Game.Visitor;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Framework;
using Oblelin.Tests.Npcs;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class EarningTests
    {
        private static readonly ConfigId GRAIN = new ConfigId { m_high = 1701015406, m_low = 6 };
        private static readonly ConfigId RATION = new ConfigId { m_high = 1701015406, m_low = 2 };

        private static IStorage Warehouse => InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        /// <summary>
        /// A new game owns nothing. On the world map the region's pool offers the resource point
        /// (its loot table: 10 planks and 20 wood); the player starts it from its panel, the
        /// collection shows its rewards, which reach the warehouse, and the day ends. The next day
        /// the pool offers the point again.
        /// </summary>
        [Fact]
        public void AResourcePointsRewardsReachTheWarehouseAndTheDayEndsAndTheNextDayOffersItAgain()
        {
            using var game = new PlayedGame();
            Assert.Empty(Warehouse.GetAllItems());
            Assert.Equal(0UL, MoneyHelper.CurrentMoney);

            var rewards = Earn.ResourcePoint();

            Assert.Equal(new[] { (ProductionTests.PLANKS, 10), (EconomyGame.Item("Wood").Id, 20) }, rewards.Select(r => (r.ItemID, r.Quantity)));
            Assert.All(rewards, r => Assert.Equal(r.Quantity, Warehouse.GetQuantity(r.ItemID)));
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config.Type == PointOfInterestType.ResourceCollect && !point.IsVisited, out _));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// From the title, a new game's player earns the first planks at the world map's resource
        /// point and builds the headquarters and a generator, the workshop, the lab, the cantina
        /// and the farmhouse from the build menu. At the farmhouse's console the crop is planted;
        /// it grows overnight to wait for its collection, which the slot's harvest button makes:
        /// its grain reaches the warehouse. At the cantina's console a ration is cooked from it,
        /// which the night brings to the cantina's fridge. The days end at the resource point.
        /// </summary>
        [Fact]
        public void ANewGameEarnsItsFirstPlanksBuildsTheWorkshopLabAndCantinaAndCooksTheCropItCollects()
        {
            using var game = new PlayedGame();
            Earn.Planks(8);
            BuildMenu.Build(1, 1, 3f, 9f);
            BuildMenu.Build(2, 1, 7f, 9f);
            BuildMenu.Build(3, 1, 11f, 9f);
            BuildMenu.Build(1, 2, 15f, 9f);
            Entity cantina = BuildMenu.Build(3, 3, 19f, 9f);
            BuildMenu.Build(3, 4, 23f, 9f);
            Assert.Equal(2, Warehouse.GetQuantity(ProductionTests.PLANKS));

            Earn.Grain();
            Assert.Equal(4, Warehouse.GetQuantity(GRAIN));

            var cantinaConsole = BuildMenu.Interact<OpenCantinaUIExecutor>(cantina);
            CantinaMainUI menu = Hud.Window<CantinaMainUI>();
            ProductionTests.Queue(menu, ((ListView)TestGame.Get(TestGame.Get(menu, "m_productionSelector"), "m_listView"))[0]);
            BuildMenu.Close(cantinaConsole, menu);
            Assert.Equal(3, Warehouse.GetQuantity(GRAIN));
            Earn.ResourcePoint();

            Assert.Equal(1, InventorySystem.Instance.GetStorage(StorageType.Cantina).GetQuantity(RATION));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The landed ship's visitors, housed in the dormitory's furnished rooms (a bed each, of
        /// quality 1), powered by the headquarters' generator, pay the night's rent: the bed's base
        /// price 10 times the dormitory's quality (its two beds) and the room's, 30 each.
        /// </summary>
        [Fact]
        public void TheVisitorsHousedInThePoweredDormitoryPayTheNightsRent()
        {
            using var game = new PlayedGame();
            Entity pad = VisitorShipTests.LandingPad();
            Entity dormitory = BuildMenu.Build(1, 8, 7f, 5f);
            BuildMenu.Build(1, 1, 3f, 9f);
            BuildMenu.Build(2, 1, 7f, 9f);
            Entity[] visitors = VisitorShipTests.Passengers(VisitorShipTests.LandTheDaysShip(pad));
            PlayedGame.RunUntil(() => visitors.All(v => ECS.Has<LivingComponent>(v)));
            ulong money = MoneyHelper.CurrentMoney;

            BuildMenu.NextDay();

            var rents = ECS.GetDynamicBuffer<EndOfDayVisitorHousingData>(ECS.EntityManager.CreateEntityQuery(typeof(EndOfDayVisitorHousingData)).GetSingletonEntity()).AsNativeArray().ToArray();
            Assert.Equal(visitors.OrderBy(v => v.Index), rents.Select(r => r.Visitor).OrderBy(v => v.Index));
            Assert.All(rents, r => Assert.Equal((dormitory, 30UL), (r.House, r.Price)));
            Assert.Equal(money + 60UL, MoneyHelper.CurrentMoney);
            PlayedGame.AssertCleanLog();
        }
    }
}
