/*
 * Checks handbook unlocks and red dots in two ways. Scope tests drive HandbookManager, the
 * inventory and the red dot managers directly with their own configs. PlayedGame tests start a new
 * game, open screens through the UI manager, and read the shown texts and dot components. Unlocks
 * come from items reaching the warehouse, from creature archetypes and from the start's story.
 * Dots come from new warehouse stacks and learned skills, and a ReddotSaveManager Save and Load
 * must keep them.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Combat.Scripts.Skills.SkillTree;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Engine.Database;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Handbook;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Reddot;
using Oblelin.Tests.Combat;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Oblelin.Tests.Progression
{
    public class HandbookTests
    {
        [Fact]
        public void EquipmentReachingTheWarehouseUnlocksItsHandbookEntryThatASaveKeeps()
        {
            using var scope = new ProgressionScope();
            var rifle = scope.Config<ItemConfig>("Rifle", "m_itemType", ItemType.Equipment);
            IStorage warehouse = Warehouse(scope);
            HandbookManager handbook = scope.Fresh<HandbookManager>();
            List<HandbookTypeEnum> unlocked = scope.Record(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED);

            // The rifle is added twice, but only the first add raises an unlock event, as the
            // single Equipment entry below shows.
            warehouse.Add(new ItemQuantity(rifle, 1));
            warehouse.Add(new ItemQuantity(rifle, 1));
            Assert.True(handbook.HasUnlockedHandbookEntry(rifle.Id));
            Assert.Equal(new[] { HandbookTypeEnum.Equipment }, unlocked);
            byte[] save = SaveFileStructure.Serialize(handbook.SaveData(), 512);
            // A freshly built manager starts with nothing unlocked, so the later positive check
            // can only come from LoadData.
            HandbookManager loaded = scope.Fresh<HandbookManager>();
            Assert.False(loaded.HasUnlockedHandbookEntry(rifle.Id));
            SaveFileStructure.Deserialize(save, out HandbookManagerSave read);
            loaded.LoadData(read);

            Assert.True(loaded.HasUnlockedHandbookEntry(rifle.Id));
            Assert.DoesNotContain("Exception", TestGame.Log);
        }

        [Fact]
        public void CreatureEntriesAreUnlockedByArchetypeOnly()
        {
            using var scope = new ProgressionScope();
            HandbookManager handbook = scope.Fresh<HandbookManager>();
            List<HandbookTypeEnum> unlocked = scope.Record(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED);
            var creature = scope.Config<CharacterEntityConfig>("Charger");

            // The generic unlock refuses the Creature type and logs a hint instead, so the config
            // id stays locked.
            handbook.UnlockHandbookEntry(creature.Id, HandbookTypeEnum.Creature);
            handbook.UnlockHandbookCreatureEntry(AIArchetype.Charger);
            // Unlocking the same archetype a second time raises no second event; the recorded list
            // holds one Creature entry.
            handbook.UnlockHandbookCreatureEntry(AIArchetype.Charger);

            Assert.False(handbook.HasUnlockedHandbookEntry(creature.Id));
            Assert.True(handbook.HasUnlockedHandbookCreatureEntry(AIArchetype.Charger));
            Assert.Equal(new[] { HandbookTypeEnum.Creature }, unlocked);
            Assert.Contains("For Creature unlocks use UnlockHandbookCreatureEntry instead!", TestGame.Log);
        }

        /// <summary>
        /// The config scene's red dot manager marks the shipped items new in the warehouse under
        /// its item handler's tag; a load restores the dots of the items still there.
        /// </summary>
        [Fact]
        public void NewWarehouseItemsGetRedDotsThatALoadRestoresForItemsStillThere()
        {
            using var scope = new ProgressionScope();
            using var world = new Npcs.NpcWorld();
            // The config scene objects are loaded for this test. Undo destroys them when the scope
            // is disposed, which runs undo actions last-added first.
            List<GameObject> configScene = FrameworkScope.ConfigScene(FrameworkScope.LoadConfigScene);
            scope.Undo(() => FrameworkScope.Destroy(configScene));
            IStorage warehouse = Warehouse(scope);

            // Two different item configs go in, two units of the first and one of the second,
            // making two separate stacks.
            warehouse.Add(new ItemQuantity(new ConfigId { m_high = 12, m_low = 10 }, 2));
            warehouse.Add(new ItemQuantity(new ConfigId { m_high = 12, m_low = 11 }, 1));
            // The stacks are taken by their order in GetAllItems, index 0 for the first add and
            // index 1 for the second.
            ItemInstanceID plankStack = warehouse.GetAllItems()[0].InstanceID, beamStack = warehouse.GetAllItems()[1].InstanceID;
            Assert.True(ReddotManager.IsDotActivateWithData("Inventory/Resource", beamStack));
            // The parent "Inventory" path reads active with an empty context while a child dot
            // under "Inventory/Resource" is set.
            Assert.True(ReddotManager.IsDotActivateWithEmptyContext("Inventory"));
            // The snapshot is taken while both stacks carry dots.
            ReddotSaveData save = ReddotSaveManager.Save();
            warehouse.RemoveInstance(beamStack);
            ReddotManager.TrySetDotActivationByPath("Inventory/Resource", false, plankStack);
            // With one stack removed and the other's dot cleared, nothing under the inventory path
            // is active any more.
            Assert.False(ReddotManager.IsDotActivateWithEmptyContext("Inventory"));
            ReddotSaveManager.Load(save);

            Assert.True(ReddotManager.IsDotActivateWithData("Inventory/Resource", plankStack));
            // The load brings back the dot only for the stack still in the warehouse; the removed
            // stack stays dark.
            Assert.False(ReddotManager.IsDotActivateWithData("Inventory/Resource", beamStack));
        }

        [Fact]
        public void ASkillThePlayerLearnsKeepsItsRedDotThroughASave()
        {
            using var scope = new ProgressionScope();
            using var world = new Npcs.NpcWorld();
            var dash = scope.Config<SkillGeneralNodeConfig>("Dash");
            List<GameObject> configScene = FrameworkScope.ConfigScene(FrameworkScope.LoadConfigScene);
            scope.Undo(() => FrameworkScope.Destroy(configScene));
            // The test builds its own skill pack from the player and the node to use as the dot's
            // data in the lookups.
            var skill = new CharacterSkillPack(world.Player, dash);

            // The cast is needed because the event payload is a player and SkillNodeConfig tuple.
            EventBus.Dispatch(CharacterEvents.SKILL_LEARNED, (world.Player, (SkillNodeConfig)dash));
            Assert.True(ReddotManager.IsDotActivateWithData("Character/Skills", skill));
            ReddotSaveData save = ReddotSaveManager.Save();
            ReddotManager.TrySetDotActivationByPath("Character/Skills", false, skill);
            // The dot is cleared before loading, so finding it afterwards proves the save restored
            // it.
            ReddotSaveManager.Load(save);

            Assert.True(ReddotManager.IsDotActivateWithData("Character/Skills", skill));
        }

        /// <summary>
        /// The handbook, opened with the HUD's handbook key in a new game's base camp, lists the
        /// start's tutorial that the story unlocked: its tab, its subtype and its first page's title.
        /// </summary>
        [Fact]
        public void TheHandbookListsTheStartsTutorial()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            // The main HUD must be the current screen for the handbook key press to reach it.
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());

            TripTests.Press(InputManager.UI.Handbook);
            FrameworkScope.RunUntil(() => ui.CurrentScreen is HandbookMainUI && !ui.IsBusy);
            // Two more frames run before the texts are read.
            TestGame.RunFrames(2);

            // Texts returns the texts of every active TMP_Text under the path in hierarchy order,
            // so the arrays also check order and count.
            Assert.Equal(new[] { "Tutorials" }, Texts(ui.CurrentScreen, "TabGroup/ListView"));
            Assert.Equal(new[] { "All", "Basics" }, Texts(ui.CurrentScreen, "ContentListView"));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The wood the player harvests in a new game's base camp is new in the warehouse: the HUD's
        /// inventory toggle shows a dot, and so does the wood's stack in the window it opens.
        /// </summary>
        [Fact]
        public void AHarvestedItemShowsADotOnTheHudsInventoryAndOnItsStack()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FrameworkScope.Pump(ui.SetScreen<MainHUD>());
            // The inventory toggle is read from a private field of the HUD's menu button group;
            // before any harvest it has no dot.
            var toggle = (OblelinToggle)TestGame.Get(ui.CurrentScreen.GetComponentInChildren<MenuButtonGroup>(), "m_inventoryToggle");
            Assert.Null(toggle.GetComponentInChildren<ReddotUI>());

            // Harvesting the first harvest node puts its item into the warehouse, which gives the
            // toggle its dot.
            Economy.HarvestTests.Interact(Economy.HarvestTests.Nodes()[0].GetComponentInChildren<InteractableObject>());
            Assert.NotNull(toggle.GetComponentInChildren<ReddotUI>());
            // A left-button pointer click on the toggle opens the inventory window.
            toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            InventoryWindowUI window = Hud.Window<InventoryWindowUI>();
            TestGame.RunFrames();

            var stacks = Hud.Stacks(window, "m_storageItemView");
            var wood = stacks[0].GetComponent<StorageItemReddotSpawner>();
            // The first stack shown holds the harvested amount, three units.
            Assert.Equal(3, wood.GetComponent<InventoryItemUI>().Data.Quantity);
            Assert.True(wood.DotInstance != null && wood.DotInstance.IsShowing);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// Transform.Find returns null for a missing path, so a wrong path fails the test with a
        /// null reference. GetComponentsInChildren skips inactive objects here.
        /// </summary>
        private static string[] Texts(Component screen, string path) =>
            screen.transform.Find(path).GetComponentsInChildren<TMP_Text>().Select(text => text.text).ToArray();

        /// <summary>
        /// Makes the inventory fresh, creates a warehouse storage and registers it, then returns it
        /// as the inventory hands it out.
        /// </summary>
        private static IStorage Warehouse(ProgressionScope scope)
        {
            InventorySystem inventory = scope.Fresh<InventorySystem>();
            inventory.AddStorage(StorageType.Warehouse, inventory.CreateStorage(StorageType.Warehouse, 100));
            return inventory.GetStorage(StorageType.Warehouse);
        }
    }
}
