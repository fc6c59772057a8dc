using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using Unity.Entities;
using Unity.Transforms;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Production;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using Engine.GeneralECS.Runtime.Common;
using UnityEngine;
using Unity.Mathematics;
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class ProductionTests
    {
        internal static readonly ConfigId PLANKS = new ConfigId { m_high = 12, m_low = 10 };
        private static readonly ConfigId BEAM = new ConfigId { m_high = 12, m_low = 11 };

        private static ProductionConfig Beam => BaseWorld.Config<ProductionConfig>(14, 1);

        /// <summary>
        /// The shipped workshop placed in the base camp, its crafting module returned.
        /// </summary>
        private static Entity WorkshopModule()
        {
            Entity building = PlacementTests.Place(new float3(5, 0, 5), quaternion.identity);
            TestGame.RunFrames(3);
            Assert.True(ECS.Has<BuildingActiveComponent>(building));
            return ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(building)[0].AddOnEntity;
        }

        private static Entity Craft(Entity module, int amount)
        {
            return CreateProductionHelper.CreateProduction(new CreateProductionData
            {
                Config = Beam, Owner = module, Amount = amount, InputStorage = StorageType.Warehouse, OutputStorage = StorageType.Warehouse
            });
        }

        [Fact]
        public void ACraftQueuedInAWorkshopTakesItsInputsAndDeliversItsResultWithTheDaysPoints()
        {
            using var world = new BaseWorld();
            IStorage warehouse = world.Warehouse();
            warehouse.Add(new ItemQuantity(PLANKS, 5));
            Entity module = WorkshopModule();
            var added = BaseWorld.Heard(ProductionEvents.PRODUCTION_ITEM_ADD);

            Assert.NotEqual(Entity.Null, Craft(module, 1));
            TestGame.RunFrames(2);
            world.NextDay();

            Assert.Equal(3, warehouse.GetQuantity(PLANKS));
            Assert.Equal(1, warehouse.GetQuantity(BEAM));
            Assert.Equal(new[] { new ItemQuantity(BEAM, 1) }, added);
        }

        [Fact]
        public void ACraftIsRefusedWithoutItsInputsOrRoomInTheQueueAndTakesNothing()
        {
            using var world = new BaseWorld();
            IStorage warehouse = world.Warehouse();
            warehouse.Add(new ItemQuantity(PLANKS, 3));
            Entity module = WorkshopModule();

            Assert.Equal(Entity.Null, Craft(module, 2));
            Assert.NotEqual(Entity.Null, Craft(module, 1));
            BaseWorld.Em.GetBuffer<QueuedProduction>(module).ResizeUninitialized(4);
            warehouse.Add(new ItemQuantity(PLANKS, 10));
            Assert.Equal(Entity.Null, Craft(module, 1));

            Assert.Equal(11, warehouse.GetQuantity(PLANKS));
        }

        [Fact]
        public void ACancelledCraftGivesItsInputsBack()
        {
            using var world = new BaseWorld();
            IStorage warehouse = world.Warehouse();
            warehouse.Add(new ItemQuantity(PLANKS, 4));
            Entity production = Craft(WorkshopModule(), 2);
            TestGame.RunFrames(2);
            Assert.Equal(0, warehouse.GetQuantity(PLANKS));

            BaseWorld.Em.AddComponent<ProductionCancelComponent>(production);
            TestGame.RunFrames(3);

            Assert.Equal(4, warehouse.GetQuantity(PLANKS));
            Assert.Equal(0, warehouse.GetQuantity(BEAM));
        }

        /// <summary>
        /// A new game's base camp: the player builds the workshop from the build menu's production
        /// category, paying its planks, and crafts the beam at its console of the planks earned at
        /// the resource point; the beam is delivered after the day.
        /// </summary>
        [Fact]
        public void TheWorkshopBuiltFromTheBuildMenuCraftsABeamAtItsConsole()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(5);
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            int planks = warehouse.GetQuantity(PLANKS);

            Entity workshop = BuildMenu.Build(3, 1, 5f, 5f);
            Assert.Equal(planks - 3, warehouse.GetQuantity(PLANKS));
            Assert.Equal(new UnityEngine.RectInt(4, 2, 2, 4), ECS.Get<OccupiedTilesComponent>(workshop).OccupiedTiles);
            var console = BuildMenu.Interact<OpenCraftingUIInteractionExecutor>(workshop);

            CraftingUI window = Hud.Window<CraftingUI>();
            var recipes = (ListView)TestGame.Get(TestGame.Get(window, "m_productionSelector"), "m_listView");
            Assert.Equal(1, recipes.Count);
            Queue(window, recipes[0]);
            Assert.Equal(planks - 5, warehouse.GetQuantity(PLANKS));
            BuildMenu.Close(console, window);
            Assert.True(ECS.Has<BuildingActiveComponent>(workshop));
            BuildMenu.NextDay();
            Assert.Equal(1, warehouse.GetQuantity(BEAM));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// Picks a recipe of a production window. The job's start refreshes the window's production
        /// points at once and again four yields later; the test waits for that second refresh, or it
        /// would run in the next test, after this test's world and module are gone.
        /// </summary>
        internal static void Queue(UIModalWindow window, Component recipe)
        {
            var provider = (ProductionDataProvider)TestGame.Get(window, "m_productionDataProvider");
            int refreshes = 0;
            provider.PointDataProvider.OnDataUpdated += () => refreshes++;
            ((OblelinButton)TestGame.Get(recipe, "m_itemButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => refreshes == 2);
        }

        /// <summary>
        /// The player builds the recycler from the build menu; its console lists the warehouse's
        /// recyclable beam, which the workshop crafted the day before, and queues it when picked.
        /// </summary>
        [Fact]
        public void TheRecyclerBuiltFromTheBuildMenuQueuesAPickedBeamAtItsConsole()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(6);
            Entity workshop = BuildMenu.Build(3, 1, 13f, 5f);
            var crafting = BuildMenu.Interact<OpenCraftingUIInteractionExecutor>(workshop);
            CraftingUI recipes = Hud.Window<CraftingUI>();
            Queue(recipes, ((ListView)TestGame.Get(TestGame.Get(recipes, "m_productionSelector"), "m_listView"))[0]);
            BuildMenu.Close(crafting, recipes);
            BuildMenu.NextDay();
            Entity recycler = BuildMenu.Build(3, 2, 5f, 5f);
            var console = BuildMenu.Interact<OpenRecyclerUIInteractionExecutor>(recycler);

            RecyclerWindowUI window = Hud.Window<RecyclerWindowUI>();
            var stacks = Hud.Stacks(window, "m_inventoryView");
            Assert.Equal(1, stacks.Count);
            Assert.Equal(BEAM, stacks[0].GetComponent<InventoryItemUI>().Data.ItemConfigId);
            ((OblelinButton)TestGame.Get(stacks[0].GetComponent<InventoryItemUI>(), "m_oblelinButton")).OnClick.Invoke();
            Entity module = ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(recycler)[0].AddOnEntity;
            Assert.Single(ProductionHelper.GetQueue(module));
            BuildMenu.Close(console, window);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player builds the warehouse from the build menu: it carries its storage capacity
        /// for the warehouse (which a new game's infinite warehouse does not take).
        /// </summary>
        [Fact]
        public void TheWarehouseBuiltFromTheBuildMenuCarriesItsCapacity()
        {
            using var game = new PlayedGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            Economy.Earn.Planks(1);

            Entity building = BuildMenu.Build(1, 3, 5f, 5f);

            Assert.Equal(100, ECS.Get<StorageCapacityComponent>(building).Capacity);
            Assert.Equal(-1, warehouse.MaxCapacity);
            PlayedGame.AssertCleanLog();
        }
    }
}
