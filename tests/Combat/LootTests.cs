/*
 * Builds loot tables, drops and item chances at runtime, setting their private fields by
 * reflection, and checks how loot is rolled, thrown and collected. Each test runs on a freshly
 * started test game with the combat world set up, and leftover LootLogic objects are destroyed
 * before and after it. Spawner assembles a loot prefab and a spawner object, keeping it inactive
 * until its fields are set. The tests cover a chest whose loot flies to a drone-like target, a
 * drop's chance modifier, weighted picking within one drop, and a one-time spawner recognised by
 * its unique id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class LootTests : IDisposable
    {
        /// <summary>
        /// Each test instance makes its own items with new ids, so wood and stone never share an
        /// id.
        /// </summary>
        private readonly ItemConfig m_wood = Item("Wood");
        private readonly ItemConfig m_stone = Item("Stone");

        public LootTests()
        {
            TestGame.Start();
            Combat.World();
            // Loot an earlier test's mission left lying.
            DestroyLoot();
        }

        public void Dispose()
        {
            // Tears down the GameData singleton, on which a test may have set a loot destination.
            SingletonReflection.GetDestroyMethod(typeof(GameData)).Invoke(null, null);
            DestroyLoot();
            Combat.Clear();
        }

        private static void DestroyLoot()
        {
            foreach (LootLogic loot in UnityEngine.Object.FindObjectsOfType<LootLogic>())
            {
                UnityEngine.Object.DestroyImmediate(loot.gameObject);
            }
        }

        [Fact]
        public void AnOpenedChestDropsItsLootWhichFliesToTheDroneAndIsCollected()
        {
            GameData.Instance.LootDestinationTarget = Combat.Made(new GameObject("Drone")).transform;
            var collected = new List<ItemQuantity>();
            EventBus.AddListener<ItemQuantity>(LootEvents.LOOT_COLLECTED, collected.Add);
            // A single drop at chance 100 with one item of weight 1, so the chest always throws 3
            // wood.
            LootboxLogic chest = Spawner<LootboxLogic>(Table(Drop(100, Chance(m_wood, 3, 1))), LootSpawnerType.CHEST);

            chest.OpenLootbox();
            // Frames enough for the thrown loot to land, fly to the destination and raise its
            // collected event.
            TestGame.RunFrames(150);

            Assert.Equal(new[] { new ItemQuantity(m_wood, 3) }, collected);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<LootLogic>());
        }

        [Theory]
        [InlineData(100f, 20)]
        [InlineData(-100f, 0)]
        public void ADropsChanceIsRaisedOrLoweredByTheModifierPercent(float modifier, int drops)
        {
            LootDrop drop = Drop(50, Chance(m_wood, 1, 1));

            // A 50% drop raised by +100 drops in all 20 rolls; lowered by -100, it drops in none.
            int dropped = Enumerable.Range(0, 20).Count(_ => LootHelper.CalculateLootDrop(drop, modifier) != ItemChance.Empty);

            Assert.Equal(drops, dropped);
        }

        [Fact]
        public void ADropPicksOneItemByWeight()
        {
            // A fixed seed makes the weighted count below repeatable.
            UnityEngine.Random.InitState(7);
            // Wood has weight 1 of a total of 4, so about a quarter of 400 rolls, near 100, should
            // be wood.
            LootTableConfig table = Table(Drop(100, Chance(m_wood, 1, 1), Chance(m_stone, 1, 3)));

            List<ItemQuantity> rewards = Enumerable.Range(0, 400).SelectMany(_ => LootHelper.CalculateRewards(table)).ToList();

            // At chance 100, each call yields exactly one reward.
            Assert.Equal(400, rewards.Count);
            Assert.InRange(rewards.Count(r => r.ItemID == m_wood.Id), 70, 130);
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void AOneTimeSpawnerOpenedOnceIsHiddenWhenItLoadsAgain(bool resetAfterReload, bool shownAgain)
        {
            // Two spawners sharing one id stand for the same spawner placed again after its zone
            // reloads.
            UniqueId id = UniqueId.CreateNew();
            LootSpawnerLogic opened = Spawner<LootSpawnerLogic>(Table(), LootSpawnerType.CHEST, id, resetAfterReload);
            // Dropping from an empty table still marks the spawner opened.
            opened.DropLoot();
            UnityEngine.Object.DestroyImmediate(opened.gameObject);

            LootSpawnerLogic again = Spawner<LootSpawnerLogic>(Table(), LootSpawnerType.CHEST, id, resetAfterReload);

            Assert.Equal(shownAgain, again.gameObject.activeSelf);
        }

        private static ItemConfig Item(string name)
        {
            var item = ScriptableObject.CreateInstance<ItemConfig>();
            item.name = name;
            // TestGame.Set returns the object it was given, so the configured item is returned
            // directly.
            return TestGame.Set(item, "m_id", ConfigId.CreateNew());
        }

        private static ItemChance Chance(ItemConfig item, int quantity, int weight)
        {
            return new ItemChance(new ItemQuantity(item, quantity), weight, new List<ActionConfig>());
        }

        private static LootDrop Drop(float chance, params ItemChance[] items)
        {
            var drop = new LootDrop();
            TestGame.Set(drop, "m_itemChance", items.ToList());
            TestGame.Set(drop, "m_lootDropChance", chance);
            // The total weight is a separate field, so it must equal the sum of the item weights.
            TestGame.Set(drop, "m_totalWeight", items.Sum(i => i.ItemWeight));
            drop.OnAfterDeserialize();
            return drop;
        }

        private static LootTableConfig Table(params LootDrop[] drops)
        {
            return TestGame.Set(ScriptableObject.CreateInstance<LootTableConfig>(), "m_lootDrops", drops.ToList());
        }

        /// <summary>
        /// A spawner as the zone's data places it (its unique id on it, when it has one), throwing
        /// a loot prefab that lands and waits for the player or flies to the drone.
        /// </summary>
        private static T Spawner<T>(LootTableConfig table, LootSpawnerType type, UniqueId id = default, bool resetAfterReload = false) where T : LootSpawnerLogic
        {
            GameObject loot = PlayerHost.NewPrefab("Loot");
            var lootLogic = loot.AddComponent<LootLogic>();
            TestGame.Set(lootLogic, "m_trigger", loot.AddComponent<SphereCollider>());
            TestGame.Set(lootLogic, "m_triggerCallback", loot.AddComponent<TriggerCallback>());
            loot.AddComponent<Rigidbody>();

            GameObject go = Combat.Made(new GameObject(type.ToString()));
            // While the object is inactive, adding components defers their Awake and OnEnable
            // until every field below has been set.
            go.SetActive(false);
            // With the default id, no ReferenceMonoComponent is added and the spawner has no
            // identity across loads.
            if (id != default)
            {
                go.AddComponent<ReferenceMonoComponent>().Value = id;
            }
            T spawner = go.AddComponent<T>();
            TestGame.Set(spawner, "m_lootTableConfig", table);
            TestGame.Set(spawner, "m_lootSpawnerType", type);
            TestGame.Set(spawner, "m_lootPrefab", loot);
            TestGame.Set(spawner, "m_lootSpawnPos", go.transform);
            TestGame.Set(spawner, "m_resetStateAfterZoneReload", resetAfterReload);
            go.SetActive(true);
            return spawner;
        }
    }
}
