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
using Xunit;

namespace Oblelin.Tests.BaseBuilding
{
    public class ProductionTests
    {
        private static readonly ConfigId PLANKS = new ConfigId { m_high = 12, m_low = 10 };
        private static readonly ConfigId BEAM = new ConfigId { m_high = 12, m_low = 11 };

        private static ProductionConfig Beam => BaseWorld.Config<ProductionConfig>(14, 1);

        /// <summary>
        /// An active workshop of the given daily points with one crafting module, returned.
        /// </summary>
        private static Entity WorkshopModule(int dailyPoints)
        {
            EntityManager em = BaseWorld.Em;
            Entity building = em.CreateEntity(typeof(BuildingActiveComponent), typeof(QualityComponent));
            em.AddComponentData(building, new ProductionBuildingComponent { DefaultProduction = dailyPoints, DefaultQueueSize = 5 });
            Entity module = em.CreateEntity(typeof(ProductionAddonComponent), typeof(HasChildrenComponent));
            em.AddComponentData(module, new Parent { Value = building });
            em.AddBuffer<QueuedProduction>(module);
            em.AddBuffer<FinishedProduction>(module);
            em.AddBuffer<ChildEntityGroup>(module);
            em.AddBuffer<BuildingAddOnSlotBufferComponent>(building).Add(new BuildingAddOnSlotBufferComponent { AddOnEntity = module, SlotIndex = 1 });
            return module;
        }

        /// <summary>
        /// A workshop whose module offers the beam, found by its console among the building's children.
        /// </summary>
        private static Entity ConsoleWorkshop()
        {
            Entity module = WorkshopModule(5);
            Entity building = BaseWorld.Em.GetComponentData<Parent>(module).Value;
            BaseWorld.Em.AddComponentData(module, new ProductionListComponent { Configs = new List<ProductionConfig> { Beam } });
            BaseWorld.Em.AddComponent<HasChildrenComponent>(building);
            BaseWorld.Em.AddBuffer<ChildEntityGroup>(building).Add(new ChildEntityGroup { Value = module });
            return building;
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
            Entity module = WorkshopModule(5);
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
            Entity module = WorkshopModule(5);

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
            Entity production = Craft(WorkshopModule(5), 2);
            TestGame.RunFrames(2);
            Assert.Equal(0, warehouse.GetQuantity(PLANKS));

            BaseWorld.Em.AddComponent<ProductionCancelComponent>(production);
            TestGame.RunFrames(3);

            Assert.Equal(4, warehouse.GetQuantity(PLANKS));
            Assert.Equal(0, warehouse.GetQuantity(BEAM));
        }

        /// <summary>
        /// A new game's base camp: the player builds the workshop from the build menu's production
        /// category, paying its planks, and crafts the beam at its console; the beam is delivered
        /// after the day.
        /// </summary>
        [Fact]
        public void TheWorkshopBuiltFromTheBuildMenuCraftsABeamAtItsConsole()
        {
            using var game = new PlayedGame();
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            warehouse.Add(new ItemQuantity(PLANKS, 5));

            Entity workshop = BuildMenu.Build(3, 1, 5f, 5f);
            Assert.Equal(2, warehouse.GetQuantity(PLANKS));
            Assert.Equal(new UnityEngine.RectInt(4, 2, 2, 4), ECS.Get<OccupiedTilesComponent>(workshop).OccupiedTiles);
            var console = BuildMenu.Interact<OpenCraftingUIInteractionExecutor>(workshop);

            CraftingUI window = Hud.Window<CraftingUI>();
            var recipes = (ListView)TestGame.Get(TestGame.Get(window, "m_productionSelector"), "m_listView");
            Assert.Equal(1, recipes.Count);
            warehouse.Add(new ItemQuantity(PLANKS, 2));
            Queue(window, recipes[0]);
            Assert.Equal(2, warehouse.GetQuantity(PLANKS));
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
        private static void Queue(UIModalWindow window, Component recipe)
        {
            var provider = (ProductionDataProvider)TestGame.Get(window, "m_productionDataProvider");
            int refreshes = 0;
            provider.PointDataProvider.OnDataUpdated += () => refreshes++;
            ((OblelinButton)TestGame.Get(recipe, "m_itemButton")).OnClick.Invoke();
            FrameworkScope.RunUntil(() => refreshes == 2);
        }

        [Fact]
        public void TheCantinasConsoleOpensItsMenuWhereAPickedMealIsQueued()
        {
            using var world = new BaseWorld();
            using var hud = new Hud();
            IStorage warehouse = world.Warehouse();
            warehouse.Add(new ItemQuantity(PLANKS, 5));
            hud.Interact<OpenCantinaUIExecutor>(ConsoleWorkshop(), BuildingConsoleType.Cantina);

            CantinaMainUI window = Hud.Window<CantinaMainUI>();
            var menu = (ListView)TestGame.Get(TestGame.Get(window, "m_productionSelector"), "m_listView");
            Assert.Equal(1, menu.Count);
            Queue(window, menu[0]);
            Assert.Equal(3, warehouse.GetQuantity(PLANKS));
            hud.Close(window);
        }

        [Fact]
        public void TheRecyclersConsoleListsTheRecyclableStacksAndQueuesAPickedOne()
        {
            using var world = new BaseWorld();
            using var hud = new Hud();
            IStorage warehouse = world.Warehouse();
            warehouse.Add(new ItemQuantity(PLANKS, 5));
            warehouse.Add(new ItemQuantity(BEAM, 1));
            Entity recycler = ConsoleWorkshop();
            Entity module = BaseWorld.Em.GetBuffer<ChildEntityGroup>(recycler)[0].Value;
            // The recycling module, as its add-on config spawns it.
            ECS.AddShared(module, new ConfigComponent { Value = ScriptableObject.CreateInstance<BuildingAddOnConfig>() });
            hud.Interact<OpenRecyclerUIInteractionExecutor>(recycler, BuildingConsoleType.Recycling);

            RecyclerWindowUI window = Hud.Window<RecyclerWindowUI>();
            var stacks = (ListView)TestGame.Get(TestGame.Get(TestGame.Get(window, "m_inventoryView"), "m_storageItemListViewUI"), "m_itemListView");
            Assert.Equal(1, stacks.Count);
            Assert.Equal(BEAM, stacks[0].GetComponent<InventoryItemUI>().Data.ItemConfigId);
            ((OblelinButton)TestGame.Get(stacks[0].GetComponent<InventoryItemUI>(), "m_oblelinButton")).OnClick.Invoke();
            Assert.Single(ProductionHelper.GetQueue(module));
            hud.Close(window);
        }
    }
}
