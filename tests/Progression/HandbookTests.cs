using System;
using System.Collections.Generic;
using System.Reflection;
using Game.Combat.Scripts.Skills.SkillTree;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Handbook;
using Oblelin.Game.Item;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Reddot;
using UnityEngine;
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

            warehouse.Add(new ItemQuantity(rifle, 1));
            warehouse.Add(new ItemQuantity(rifle, 1));
            Assert.True(handbook.HasUnlockedHandbookEntry(rifle.Id));
            Assert.Equal(new[] { HandbookTypeEnum.Equipment }, unlocked);
            byte[] save = SaveFileStructure.Serialize(handbook.SaveData(), 512);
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

            handbook.UnlockHandbookEntry(creature.Id, HandbookTypeEnum.Creature);
            handbook.UnlockHandbookCreatureEntry(AIArchetype.Charger);
            handbook.UnlockHandbookCreatureEntry(AIArchetype.Charger);

            Assert.False(handbook.HasUnlockedHandbookEntry(creature.Id));
            Assert.True(handbook.HasUnlockedHandbookCreatureEntry(AIArchetype.Charger));
            Assert.Equal(new[] { HandbookTypeEnum.Creature }, unlocked);
            Assert.Contains("For Creature unlocks use UnlockHandbookCreatureEntry instead!", TestGame.Log);
        }

        [Fact]
        public void NewWarehouseItemsGetRedDotsThatALoadRestoresForItemsStillThere()
        {
            using var scope = new ProgressionScope();
            var wood = scope.Config<ItemConfig>("Wood", "m_itemType", ItemType.Resource);
            var stone = scope.Config<ItemConfig>("Stone", "m_itemType", ItemType.Resource);
            IStorage warehouse = Warehouse(scope);
            var reddots = new GameObject("Reddots");
            reddots.SetActive(false);
            var manager = reddots.AddComponent<ReddotManager>();
            Packs(reddots.AddComponent<ItemReddotHandler>(), (ItemType.Resource, "Inventory/Resource"));
            reddots.AddComponent<ReddotSaveManager>();
            reddots.SetActive(true);
            scope.Undo(() => TestGame.Await(manager.DestroyGameObject()));

            warehouse.Add(new ItemQuantity(wood, 2));
            warehouse.Add(new ItemQuantity(stone, 1));
            ItemInstanceID woodStack = warehouse.GetAllItems()[0].InstanceID, stoneStack = warehouse.GetAllItems()[1].InstanceID;
            Assert.True(ReddotManager.IsDotActivateWithData("Inventory/Resource", stoneStack));
            Assert.True(ReddotManager.IsDotActivateWithEmptyContext("Inventory"));
            ReddotSaveData save = ReddotSaveManager.Save();
            warehouse.RemoveInstance(stoneStack);
            ReddotManager.TrySetDotActivationByPath("Inventory/Resource", false, woodStack);
            Assert.False(ReddotManager.IsDotActivateWithEmptyContext("Inventory"));
            ReddotSaveManager.Load(save);

            Assert.True(ReddotManager.IsDotActivateWithData("Inventory/Resource", woodStack));
            Assert.False(ReddotManager.IsDotActivateWithData("Inventory/Resource", stoneStack));
        }

        [Fact]
        public void ASkillThePlayerLearnsKeepsItsRedDotThroughASave()
        {
            using var scope = new ProgressionScope();
            using var world = new Npcs.NpcWorld();
            var dash = scope.Config<SkillGeneralNodeConfig>("Dash");
            var reddots = new GameObject("Reddots");
            reddots.SetActive(false);
            var manager = reddots.AddComponent<ReddotManager>();
            TestGame.Set(reddots.AddComponent<CharacterReddotHandler>(), "m_charaSkillListPath", "Character/Skills");
            reddots.AddComponent<ReddotSaveManager>();
            reddots.SetActive(true);
            scope.Undo(() => TestGame.Await(manager.DestroyGameObject()));
            var skill = new CharacterSkillPack(world.Player, dash);

            EventBus.Dispatch(CharacterEvents.SKILL_LEARNED, (world.Player, (SkillNodeConfig)dash));
            Assert.True(ReddotManager.IsDotActivateWithData("Character/Skills", skill));
            ReddotSaveData save = ReddotSaveManager.Save();
            ReddotManager.TrySetDotActivationByPath("Character/Skills", false, skill);
            ReddotSaveManager.Load(save);

            Assert.True(ReddotManager.IsDotActivateWithData("Character/Skills", skill));
        }

        private static IStorage Warehouse(ProgressionScope scope)
        {
            InventorySystem inventory = scope.Fresh<InventorySystem>();
            inventory.AddStorage(StorageType.Warehouse, inventory.CreateStorage(StorageType.Warehouse, 100));
            return inventory.GetStorage(StorageType.Warehouse);
        }

        /// <summary>
        /// The handler's item-type tags, as its scene object sets them; no equipment slot tags.
        /// </summary>
        private static void Packs(ItemReddotHandler handler, params (ItemType type, string tag)[] tags)
        {
            Type pack = typeof(ItemReddotHandler).GetNestedType("ItemTypePack", BindingFlags.NonPublic);
            Array packs = Array.CreateInstance(pack, tags.Length);
            for (int i = 0; i < tags.Length; i++)
            {
                object entry = Activator.CreateInstance(pack);
                pack.GetField("Type").SetValue(entry, tags[i].type);
                pack.GetField("TypeTag").SetValue(entry, tags[i].tag);
                packs.SetValue(entry, i);
            }
            TestGame.Set(handler, "m_itemTypeArray", packs);
        }
    }
}
