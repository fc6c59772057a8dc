using System.Collections.Generic;
using System.Linq;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.General.Scripts.Building.CloningFacility;
using Game.General.Scripts.Player;
using Game.Character.Scripts.Level;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.Building.Farmhouse;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.PurchaseOrder;
using Oblelin.Game.Skill;
using Oblelin.Game.Storage;
using Oblelin.Game.Visitor.Needs;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Production;
using Oblelin.Tests.Framework;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Npcs;
using Oblelin.Tests.SaveLoad;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class FacilityTests
    {
        private static CloningFacilitySystem Cloning => ECS.GetExistingSystem<CloningFacilitySystem>();

        [Fact]
        public void ARespecSpendsACloningChargeAndHandsBackEveryPoint()
        {
            using var game = new EconomyGame();
            using var skills = new PlayerSkillTree();
            Entity player = Player(security: 5);
            var charged = EconomyGame.Listen(CloningEvents.ON_CLONING_CHARGED);
            Cloning.ChangeCloningCharges(2);

            Assert.True(Cloning.TryReSpecUsingCloningCharge());

            Assert.Equal(1, Cloning.GetCurrentCloningCharges());
            Assert.Equal(new[] { 2, -1 }, charged);
            Assert.Equal(1, EconomyGame.Entities.GetComponentData<CharacterAttributesComponent>(player).Security);
            var levelData = EconomyGame.Entities.GetComponentObject<BaseLevelData>(player);
            // Two levels above the first at the shipped 3 attribute points and 1 skill point a level.
            Assert.Equal((6f, 2f), (levelData.AttributePoints, levelData.SkillPoints));
            Assert.Equal(ItemInstanceID.EmptyID, EconomyGame.Entities.GetBuffer<EquipmentBufferData>(player)[(int)EquipmentSlot.Armor].ItemInstanceID);
        }

        [Fact]
        public void WithoutEnoughChargesNoRespecHappens()
        {
            using var game = new EconomyGame();
            Entity player = Player(security: 5);
            int respecs = 0;
            EventBus.AddListener(CloningEvents.ON_RESPEC, () => respecs++);

            Assert.False(Cloning.TryReSpecUsingCloningCharge());

            Assert.Equal(0, respecs);
            Assert.Equal(5, EconomyGame.Entities.GetComponentData<CharacterAttributesComponent>(player).Security);
        }

        [Fact]
        public void ARechargeNeedsTheItemsAndRoomInTheFacilities()
        {
            using var game = new EconomyGame();
            EconomyGame.Entities.AddComponentData(EconomyGame.Entities.CreateEntity(), new CloningFacilityComponent { MaxCharges = 2 });
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            warehouse.Add(new ItemQuantity(wood, 4));

            Assert.False(CloningFacilityHelper.CheckRequiredResourcesForCharge());
            warehouse.Add(new ItemQuantity(wood, 3));
            Assert.True(CloningFacilityHelper.CheckRequiredResourcesForCharge());
            CloningFacilityHelper.DeductRequiredResourcesForCharge();
            Assert.Equal(2, warehouse.GetQuantity(wood.Id));

            Assert.True(Cloning.CanAddCloningCharges(2));
            Cloning.ChangeCloningCharges(2);
            Assert.False(Cloning.CanAddCloningCharges(1));
        }

        /// <summary>
        /// A new game's base camp: the player builds the cloning facility from the build menu; its
        /// console shows no charge and recharges one from the warehouse's wood, the resource
        /// point's.
        /// </summary>
        [Fact]
        public void TheCloningConsoleShowsTheChargesAndRechargesFromTheWarehouse()
        {
            using var game = new PlayedGame();
            Earn.Planks(1);
            Entity facility = BuildMenu.Build(3, 6, 5f, 5f);
            var console = BuildMenu.Interact<OpenCloningUIExecutor>(facility);

            CloningMainUI window = Hud.Window<CloningMainUI>();
            Assert.Equal(new[] { "Cloning", "Respec" }, Hud.Texts(window, "TabSelectionGroup/ListView"));
            var recharging = (CloningRechargingPanelUI)TestGame.Get(window, "m_cloningRechargingPanelUI");
            Assert.Equal("0", ((TMPro.TMP_Text)TestGame.Get(recharging, "m_chargeItemCountCurrent")).text);
            ((OblelinButton)TestGame.Get(recharging, "m_confirmButton")).OnClick.Invoke();
            Assert.Equal(1, Cloning.GetCurrentCloningCharges());
            Assert.Equal("1", ((TMPro.TMP_Text)TestGame.Get(recharging, "m_chargeItemCountCurrent")).text);
            BuildMenu.Close(console, window);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void VisitorsGetPurchaseOrdersWeightedTowardsThePlayersHighestLevel()
        {
            using var game = new EconomyGame();
            PlayerWithBody(level: 3);
            UnityEngine.Random.InitState(17);

            int[] orders = OrdersOf(Visitors(120));

            // Levels 1, 2, 3 with the top order's weight 3^2: 1/12, 2/12 and 9/12 of the visitors.
            Assert.Equal(120, orders.Length);
            Assert.InRange(orders.Count(o => o == 0), 4, 20);
            Assert.InRange(orders.Count(o => o == 1), 10, 32);
            Assert.InRange(orders.Count(o => o == 2), 76, 104);
        }

        /// <summary>
        /// A new game's base camp: the day's ship lands on the pad the player built and its
        /// visitors, who get the first level's orders of a fresh player (5 wood for 60), step out;
        /// the purchase orders building from the build menu lists their orders at its console, and
        /// the player fills one with the resource point's wood, sold down to five at the depot:
        /// paid, the wood taken, the order gone (also when the console is opened again); the other
        /// order is not offered with the wood gone.
        /// </summary>
        [Fact]
        public void ThePurchaseOrderConsoleListsTheVisitorsOrdersAndThePlayerFillsOne()
        {
            using var game = new PlayedGame();
            Entity[] visitors = VisitorShipTests.Passengers(VisitorShipTests.LandTheDaysShip(VisitorShipTests.LandingPad()));
            Assert.Equal(2, visitors.Length);
            PlayedGame.RunUntil(() => visitors.All(EconomyGame.Entities.HasComponent<PurchaseOrderComponent>));
            Assert.Equal(new int[visitors.Length], OrdersOf(visitors.ToList()));
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            ItemConfig wood = EconomyGame.Item("Wood");
            // The resource point's wood, all but an order's five sold at the depot.
            Earn.Sell(warehouse.GetQuantity(wood.Id) - 5);
            ulong money = MoneyHelper.CurrentMoney;
            Entity building = BuildMenu.Build(3, 5, 7f, 5f);
            var console = BuildMenu.Interact<OpenPurchaseOrderUIExecutor>(building);

            PurchaseOrderMainUI window = Hud.Window<PurchaseOrderMainUI>();
            // The sort dropdown reads its picked sort and lists its four.
            Assert.Equal("Expiry, soonest first", Hud.Texts(window, "SortTypeDropdown/Label").Single());
            Assert.Equal(new[] { "Expiry, soonest first", "Expiry, latest first", "Reward, lowest first", "Reward, highest first" }, Hud.Texts(window, "SortTypeDropdown/DropdownItems/ListView"));
            var orders = (ListView)TestGame.Get(window, "m_orderList");
            Assert.Equal(visitors.Length, orders.Count);
            var order = (PurchaseOrderListItem)orders[0];
            Entity visitor = ((PurchaseOrderInstance)TestGame.Get(order, "m_purchaseOrderInstance")).m_visitor;
            TestGame.Click(order, "ConfirmButton");
            TestGame.RunFrames();

            Assert.Equal(money + 60, MoneyHelper.CurrentMoney);
            Assert.Equal(0, warehouse.GetQuantity(i => i.ItemConfigId == wood.Id));
            Assert.True(EconomyGame.Entities.HasComponent<PurchaseOrderCompletionComponent>(visitor));
            Assert.Equal(visitors.Length - 1, orders.Count);
            Assert.False(((OblelinButton)TestGame.Get(orders[0], "m_confirmButton")).Interactable);
            BuildMenu.Close(console, window);
            console = BuildMenu.Interact<OpenPurchaseOrderUIExecutor>(building);
            window = Hud.Window<PurchaseOrderMainUI>();
            Assert.Equal(visitors.Length - 1, ((ListView)TestGame.Get(window, "m_orderList")).Count);
            BuildMenu.Close(console, window);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A new game's base camp: at the console of the cantina the player built, a ration of
        /// grain is cooked; the night brings it to the cantina's fridge and the day's ship, whose
        /// visitors are housed in the cantina's aura. That day a second ration is cooked. The
        /// night's serving gives one visitor the ration in the fridge; the second ration is
        /// cooked that night and its deposit serves the other visitor, who still hungers; each
        /// meal is paid once.
        /// </summary>
        [Fact]
        public void VisitorsHousedInTheCantinasAuraEatOvernightTheStockedRationAndTheOneCookedThatNightEachPaidOnce()
        {
            using var game = new PlayedGame();
            ItemConfig ration = EconomyGame.Item("Ration");
            IStorage fridge = InventorySystem.Instance.GetStorage(StorageType.Cantina);
            (Entity cantina, Entity[] visitors) = MoneyTests.VisitorsHousedInTheAuraOf(3, 3, Activity.Cantina, Cook);
            Cook(cantina);
            Assert.Equal(1, fridge.GetQuantity(ration.Id));
            ulong money = MoneyHelper.CurrentMoney;
            BuildMenu.NextDay();

            var meals = ECS.GetDynamicBuffer<EndOfDayCantinaPurchaseData>(ECS.EntityManager.CreateEntityQuery(typeof(EndOfDayCantinaPurchaseData)).GetSingletonEntity()).AsNativeArray().ToArray();
            Assert.Equal(new[] { (cantina, ration.Id, 4), (cantina, ration.Id, 4) }, meals.Select(meal => (meal.Cantina, meal.Item.Id, meal.SellingPrice)));
            Assert.Equal(visitors.OrderBy(v => v.Index), meals.Select(meal => meal.Visitor).OrderBy(v => v.Index));
            foreach (Entity visitor in visitors)
            {
                Assert.Equal(ration.Id, ECS.Get<VisitorBuyFoodComponent>(visitor).Value);
                Assert.True(ECS.Has<GotFoodComponent>(visitor));
            }
            Assert.Equal(0, fridge.GetQuantity(ration.Id));
            Assert.Equal(money + 8UL + MoneyTests.Rent(), MoneyHelper.CurrentMoney);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// On the base of the cantina's job, one visitor hired in the office's window: the
        /// cantina feeds its staff first and free, the stew to the hired one; the other visitor,
        /// who favours the stew and the ration, gets the ration at the favourite's bonus.
        /// </summary>
        [Fact]
        public void TheCantinaFeedsStaffFirstForFreeThenVisitorsTheirFavouriteInStockAtTheBonus()
        {
            using var game = new PlayedGame();
            (_, Entity[] visitors) = MoneyTests.VisitorsHousedInTheAuraOf(3, 3, Activity.Cantina);
            // The office beside them, where the player hires the first visitor for the fee the
            // depot's sales earned; the hired one moves to the dormitory's staff room.
            Earn.Planks(1);
            Earn.Money((ulong)ECS.Get<VisitorRecruitmentFeeComponent>(visitors[0]).RecruitmentFee);
            var console = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(BuildMenu.Build(1, 7, 11f, 9f));
            EmployeeHiringWindowUI window = Hud.Window<EmployeeHiringWindowUI>();
            Entity employee = HiringTests.Hire(window, candidate => candidate == visitors[0]);
            BuildMenu.Close(console, window);
            Entity visitor = visitors[1];
            ItemConfig ration = EconomyGame.Item("Ration"), stew = EconomyGame.Item("Stew");
            DynamicBuffer<FoodPreferenceComponent> favourites = ECS.GetDynamicBuffer<FoodPreferenceComponent>(visitor);
            favourites.Add(new FoodPreferenceComponent { ItemId = stew.Id });
            favourites.Add(new FoodPreferenceComponent { ItemId = ration.Id });
            IStorage fridge = InventorySystem.Instance.GetStorage(StorageType.Cantina);
            fridge.Add(new ItemQuantity(stew, 1));
            fridge.Add(new ItemQuantity(ration, 1));
            ulong money = MoneyHelper.CurrentMoney;
            BuildMenu.NextDay();

            Assert.Equal(stew.Id, ECS.Get<VisitorBuyFoodComponent>(employee).Value);
            var meal = ECS.Get<VisitorBuyFoodComponent>(visitor);
            Assert.Equal((ration.Id, true), (meal.Value, meal.IsFavourite));
            // The ration costs 4, a favourite 50% more; the staff eat free (and lodge free).
            Assert.Equal(money + 6UL + MoneyTests.Rent(), MoneyHelper.CurrentMoney);
            Assert.Empty(fridge.GetAllItems());
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player picks the first dish, the ration, in the menu of the cantina's console,
        /// with the grain it takes in the warehouse, the farmhouse's crop (harvested when none is
        /// left).
        /// </summary>
        private static void Cook(Entity cantina)
        {
            if (InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(EconomyGame.Item("Grain").Id) == 0)
            {
                Earn.Grain();
            }
            var console = BuildMenu.Interact<OpenCantinaUIExecutor>(cantina);
            CantinaMainUI window = Hud.Window<CantinaMainUI>();
            ProductionTests.Queue(window, ((ListView)TestGame.Get(TestGame.Get(window, "m_productionSelector"), "m_listView"))[0]);
            BuildMenu.Close(console, window);
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void AStaffedFarmPlotStartsGrowingACropOvernight(bool staffed, int crops)
        {
            using var game = new EconomyGame();
            EntityManager entities = EconomyGame.Entities;
            Entity farm = entities.CreateEntity();
            entities.AddComponentData(farm, new ProductionBuildingComponent { DefaultQueueSize = 5, Type = ProductionBuildingType.Farming });
            entities.AddBuffer<JobSlotData>(farm).Add(new JobSlotData { CompanionEntity = staffed ? entities.CreateEntity() : Entity.Null });
            Entity plot = entities.CreateEntity(typeof(QueuedProduction), typeof(ChildEntityGroup));
            entities.AddComponentData(plot, new Parent { Value = farm });
            entities.AddComponentData(plot, new ProductionAddonComponent { Type = ProductionBuildingType.Farming });

            EconomyGame.NextDay();

            var growing = entities.CreateEntityQuery(typeof(FarmingProductionComponent)).ToEntityArray(Unity.Collections.Allocator.Temp).ToArray();
            Assert.Equal(crops, growing.Length);
            Assert.All(growing, crop => Assert.Equal(plot, entities.GetComponentData<Parent>(crop).Value));
        }

        /// <summary>
        /// A new game's base camp: the player builds the farmhouse from the build menu; its
        /// console shows its plot and plants a picked crop there.
        /// </summary>
        [Fact]
        public void TheFarmhouseBuiltFromTheBuildMenuPlantsAPickedCropAtItsConsole()
        {
            using var game = new PlayedGame();
            Earn.Planks(1);
            Entity farm = BuildMenu.Build(3, 4, 5f, 5f);
            var console = BuildMenu.Interact<OpenFarmHouseUIExecutor>(farm);

            FarmHouseUI window = Hud.Window<FarmHouseUI>();
            var crops = (ListView)TestGame.Get(TestGame.Get(window, "m_farmingSelector"), "m_listView");
            Assert.Equal(1, crops.Count);
            Assert.Equal(1, ((ListView)TestGame.Get(TestGame.Get(window, "m_slots"), "m_listView")).Count);
            ((OblelinButton)TestGame.Get(crops[0], "m_itemButton")).OnClick.Invoke();
            TestGame.RunFrames(2);
            Entity plot = ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(farm)[1].AddOnEntity;
            Assert.Single(ProductionHelper.GetQueue(plot));
            Assert.NotNull(ECS.GetObject<UnityInstanceComponent>(plot).Instance.GetComponent<FarmPlotAddOnController>());

            // A second crop, with the one plot busy, is refused: the error tooltip shows its message at the cursor.
            ((OblelinButton)TestGame.Get(crops[0], "m_itemButton")).OnClick.Invoke();
            Component error = ((Dictionary<Component, Component>)TestGame.Get(UIPool.Instance, "m_instanceToPrefab"))
                .Single(pair => pair.Value == GlobalUIConfig.Instance.ErrorCursorTooltip).Key;
            Assert.NotNull(error.GetComponent<CursorTooltip>());
            Assert.Equal("The queue is full.", error.transform.Find("Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.Single(ProductionHelper.GetQueue(plot));
            BuildMenu.Close(console, window);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player's entity as new game leaves it, wearing the vest.
        /// </summary>
        private static Entity Player(float security)
        {
            EntityManager entities = EconomyGame.Entities;
            Entity player = entities.CreateEntity(typeof(PlayerCharacterComponent));
            entities.AddComponentData(player, new CharacterAttributesComponent { Security = security, Science = 4 });
            var levelData = new BaseLevelData(GameConfiguration.Instance.PlayerConfig.PlayerConfig.LevelDataConfig.LevelData) { Level = 3 };
            entities.AddComponentObject(player, levelData);
            entities.AddComponentObject(player, new SkillTree());
            GameConfiguration.Instance.PlayerConfig.PlayerConfig.SetupEquipment(player);
            InventorySystem.Instance.GetStorage(StorageType.Warehouse).Add(new ItemQuantity(EconomyGame.Item("Vest"), 1));
            ItemStackInstance vest = InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetAllItems()[0];
            EquipmentAssignSystem.Instance.GiveEquipmentTo(vest, player, EquipmentSlot.Armor);
            return player;
        }

        /// <summary>
        /// The player's spawned body, whose level decides the orders on offer.
        /// </summary>
        private static void PlayerWithBody(int level)
        {
            var body = new GameObject("Player");
            body.SetActive(false);
            body.AddComponent<PlayerInputLogic>();
            TestGame.Set(body.AddComponent<PlayerCharacterLogic>(), "m_levelData", new BaseLevelData { Level = level });
            EconomyGame.Spawned(EconomyGame.Entities.CreateEntity(typeof(PlayerCharacterComponent)), body);
        }

        private static List<Entity> Visitors(int count)
        {
            var visitors = new List<Entity>();
            for (int i = 0; i < count; i++)
            {
                visitors.Add(EconomyGame.Entities.CreateEntity(typeof(VisitorTagComponent)));
            }
            TestGame.RunFrames(2);
            return visitors;
        }

        private static int[] OrdersOf(List<Entity> visitors)
        {
            return visitors.Where(EconomyGame.Entities.HasComponent<PurchaseOrderComponent>)
                .Select(v => EconomyGame.Entities.GetComponentData<PurchaseOrderComponent>(v).PurchaseOrderID).ToArray();
        }

        /// <summary>
        /// The player config's skill tree, which a respec resets to, for the test's length.
        /// </summary>
        private sealed class PlayerSkillTree : System.IDisposable
        {
            private readonly object m_shipped = TestGame.Get(GameConfiguration.Instance.PlayerConfig.PlayerConfig, "m_skillTreeConfig");

            public PlayerSkillTree()
            {
                TestGame.Set(GameConfiguration.Instance.PlayerConfig.PlayerConfig, "m_skillTreeConfig", ScriptableObject.CreateInstance<SkillTreeConfig>());
            }

            public void Dispose()
            {
                TestGame.Set(GameConfiguration.Instance.PlayerConfig.PlayerConfig, "m_skillTreeConfig", m_shipped);
            }
        }
    }
}
