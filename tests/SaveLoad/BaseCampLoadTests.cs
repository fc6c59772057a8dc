using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Energy;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Production;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Combat;
using Oblelin.Tests.Economy;
using Oblelin.Tests.Framework;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    /// <summary>
    /// What the base camp makes and is making goes through the day's autosave and the base camp's
    /// reloads: its production queues, the battery's store and the resource nodes.
    /// </summary>
    public class BaseCampLoadTests
    {
        private static readonly ConfigId BEAM = new ConfigId { m_high = 12, m_low = 11 };
        private static readonly ConfigId RATION = new ConfigId { m_high = 1701015406, m_low = 2 };
        private static readonly ConfigId STEW = new ConfigId { m_high = 1701015406, m_low = 3 };

        /// <summary>
        /// A new game's base, built of the resource point's planks: the headquarters, a generator, a
        /// battery, a workshop crafting three beams (one a day) and, from the second day, a cantina
        /// cooking a ration and three stews (five points a day) of the grain of two crops of the
        /// farmhouse, and the tree harvested. The second day ends on the world map: its
        /// autosave, then the next day. Continue loads the autosave, whose load runs that next
        /// day: the base is as the day left it (the queues, their outputs, the store, the stump),
        /// and the day after goes on as it would (the last beam and stew, the tree regrown).
        /// </summary>
        [Fact]
        public void ContinueGoesOnFromTheDaysAutosaveWithTheQueuesTheirOutputsTheStoredEnergyAndTheStump()
        {
            using var game = new PlayedGame();
            Earn.Planks(14);
            Earn.Grain();
            Earn.Grain();
            BuildMenu.Build(1, 1, 3f, 5f);
            BuildMenu.Build(2, 1, 7f, 5f);
            BuildMenu.Build(2, 2, 11f, 5f);
            Entity workshop = BuildMenu.Build(3, 1, 14f, 14f);
            Entity cantina = BuildMenu.Build(3, 3, 8f, 11f);
            QueueAtConsole<OpenCraftingUIInteractionExecutor, CraftingUI>(workshop, 0, 0, 0);
            BuildMenu.NextDay();
            QueueAtConsole<OpenCantinaUIExecutor, CantinaMainUI>(cantina, 1, 1, 0);
            HarvestTests.Interact(HarvestTests.Nodes()[0].GetComponentInChildren<InteractableObject>());

            EndTheDay();
            string day = Base();
            Assert.Equal("beams 2, rations 1, stews 2; , , Beam x1 0; bank 20/50; stump 1/2", day);
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            Continue(SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0]);

            Assert.Equal(day, Base());
            Assert.Null(HarvestTests.Nodes()[0].GetComponentInChildren<InteractableObject>());
            BuildMenu.NextDay();
            Assert.Equal("beams 3, rations 1, stews 2; , , ; bank 30/50; tree 0", Base());
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The tree harvested, the player goes on the world map's mission and back, which ends the
        /// day: the base camp reloads the stump, offering no harvest, and it regrows the day after.
        /// </summary>
        [Fact]
        public void ATripToTheMissionAndBackKeepsTheHarvestedTreesStumpAndItsRegrowthDay()
        {
            using var game = new PlayedGame();
            GameObject tree = HarvestTests.Nodes()[0];
            HarvestTests.Interact(tree.GetComponentInChildren<InteractableObject>());
            var zones = new List<Zone>();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, zones.Add);

            FightTests.Mission(out _);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0);
            BaseDamageable enemy = Assert.Single(CombatManager.Instance.Characters).Damageable;
            FightTests.FireAt(() => enemy.transform, () => enemy.IsDead);
            NextTurn();
            PlayedGame.RunUntil(() => zones.Count == 2 && UIManager.Instance.CurrentScreen is MainHUD && !UIManager.Instance.IsBusy);

            tree = HarvestTests.Nodes()[0];
            Assert.Equal("stump 1/2", Tree());
            Assert.Null(tree.GetComponentInChildren<InteractableObject>());
            BuildMenu.NextDay();
            Assert.Equal("tree 0", Tree());
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player walks to the building's console and picks the recipes of its window, in turn.
        /// </summary>
        private static void QueueAtConsole<TConsole, TWindow>(Entity building, params int[] recipes)
            where TConsole : BuildingConsoleInteractionExecutor where TWindow : UIModalWindow
        {
            TConsole console = BuildMenu.Interact<TConsole>(building);
            TWindow window = Hud.Window<TWindow>();
            var list = (ListView)TestGame.Get(TestGame.Get(window, "m_productionSelector"), "m_listView");
            foreach (int recipe in recipes)
            {
                ProductionTests.Queue(window, list[recipe]);
            }
            BuildMenu.Close(console, window);
        }

        /// <summary>
        /// The day ends on the world map as the return to base action ends it: its autosave, then
        /// the next day, its report's next turn and the base camp loaded again.
        /// </summary>
        private static void EndTheDay()
        {
            var zones = new List<Zone>();
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, zones.Add);
            ScriptableObject.CreateInstance<ReturnToBaseActionConfig>().ExecuteAction();
            NextTurn();
            PlayedGame.RunUntil(() => zones.Count > 0 && UIManager.Instance.CurrentScreen is MainHUD && !UIManager.Instance.IsBusy);
            TestGame.RunFrames(3);
        }

        /// <summary>
        /// Any key moves on to the end of the day's report, whose next turn starts the next day.
        /// </summary>
        private static void NextTurn()
        {
            TripTests.ToTheDaysReport();
            TripTests.NextTurn();
        }

        /// <summary>
        /// The title menu's Continue and the load button of the save's slot.
        /// </summary>
        internal static void Continue(OblelinSavefile save)
        {
            Assert.True(save.Meta.IsBeforeNextDay);
            var loaded = PlayedGame.Heard(("loaded", SaveLoadEvents.AFTER_LOAD));
            TestGame.Click(FrameworkScope.Pump(UIManager.Instance.SetScreen<TitleMenuUI>()), "ContinueButton");
            CharacterSlotUI[] slots = null;
            PlayedGame.RunUntil(() => (slots = UIManager.Instance.CurrentScreen?.GetComponentsInChildren<CharacterSlotUI>()) is { Length: > 0 });
            ((OblelinButton)TestGame.Get(slots[0], "m_loadButton")).OnClick.Invoke();
            PlayedGame.RunUntil(() => loaded.Count > 0 && !ZoneManager.Instance.IsLoading && UIManager.Instance.CurrentScreen is MainHUD);
            TestGame.RunFrames(3);
        }

        /// <summary>
        /// What the base has made (the warehouse's beams, the cantina's dishes) and is making (each
        /// production module's queue: recipe, runs left, points), the bank's store and the tree.
        /// </summary>
        private static string Base()
        {
            IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            IStorage fridge = InventorySystem.Instance.GetStorage(StorageType.Cantina);
            using EntityQuery modules = ECS.CreateReadOnlyQuery<QueuedProduction>();
            IEnumerable<string> queues = modules.ToEntityArray(Allocator.Temp).ToArray().Select(module => string.Join(" ",
                ProductionHelper.GetQueue(module).Select(p => $"{ECS.GetConfig<ProductionConfig>(p).name} x{ECS.Get<ProductionCountComponent>(p).Counter} {ECS.Get<ProductionProgressComponent>(p).Current}")));
            ZoneEnergyBankComponent bank = ECS.Get<ZoneEnergyBankComponent>(ECS.CurrentZoneQuery.GetSingletonEntity());
            return $"beams {warehouse.GetQuantity(BEAM)}, rations {fridge.GetQuantity(RATION)}, stews {fridge.GetQuantity(STEW)}; " +
                $"{string.Join(", ", queues.OrderBy(q => q))}; bank {bank.StoredAmount}/{bank.StorageSize}; {Tree()}";
        }

        /// <summary>
        /// The tree's stump and the days it has grown, or its grow stage.
        /// </summary>
        private static string Tree()
        {
            Entity tree = HarvestTests.Nodes()[0].GetComponent<ResourceNodeController>().Entity;
            return ECS.Has<StumpStageComponent>(tree)
                ? $"stump {ECS.Get<ResourceGrowingComponent>(tree).ElapsedTime}/{ECS.Get<ResourceGrowingComponent>(tree).TimeToGrow}"
                : $"tree {ECS.Get<GrowStageComponent>(tree).Stage}";
        }
    }
}
