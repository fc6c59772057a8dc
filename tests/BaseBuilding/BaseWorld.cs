using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Oblelin.Game.Storage;
using Xunit;
using Unity.Entities;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace Oblelin.Tests.BaseBuilding
{
    /// <summary>
    /// The game's default world for one test, with the player in it; disposing it destroys the world
    /// and drops every listener.
    /// </summary>
    internal sealed class BaseWorld : IDisposable
    {
        public BaseWorld()
        {
            TestGame.Start();
            ECS.CreateWorld("Default World");
            // The world runs before any zone is entered (the title), so the day entity has its weather.
            TestGame.RunFrames(1);
            Player = Em.CreateEntity(typeof(PlayerCharacterComponent));
            Em.AddComponentObject(Player, new CombatStatsComponent());
            // Mastery curves of 100 points for level 1, so the points a job gives raise no level here.
            var mastery = new NonCombatMastery();
            var curves = (List<NonCombatMasteryData>)TestGame.Get(mastery, "m_masteries");
            foreach (NonCombatMasteryType type in Enum.GetValues(typeof(NonCombatMasteryType)))
            {
                curves.Add(TestGame.Set(TestGame.Set(new NonCombatMasteryData { MasteryType = type }, "m_x", 100f), "m_y", 2f));
            }
            Em.AddComponentData(Player, mastery);
            // The player's shipped weapon masteries, which the day's visitors are generated against.
            Em.AddComponentData(Player, new WeaponMastery(Config<PlayerEntityConfig>(0, 5).PlayerConfig.WeaponMasteryConfig.WeaponMastery));
            // The game keeps the player entity it found; a world before this one may have left another there.
            TestGame.Set(Singleton<GameData>.Instance, "m_playerEntity", Player);
            Em.AddComponentData(Player, new BaseLevelData(Config<PlayerEntityConfig>(0, 5).PlayerConfig.LevelDataConfig.LevelData));
            // The shipped base camp: its grid makes the zone's map, whose foundations get their parent
            // as the zone's load gives it; its scene holds the base planning managers.
            Zone zone = Config<Zone>(12, 100);
            Zone = ECS.GetExistingSystem<ZoneLoadSystem>().CreateZone(zone);
            Em.AddComponent<CurrentZoneComponent>(Zone);
            ECS.GetExistingSystem<FoundationInstanceSystem>().SetContainer(new UnityEngine.GameObject(zone.name));
            m_scene = zone.Components.OfType<StaticSceneComponent>().First().Scene;
            m_scene.LoadSceneAsync(LoadSceneMode.Additive);
            // The base zone is the zone manager's current zone, as its load leaves it.
            m_loadedZone = TestGame.Get(Singleton<ZoneManager>.Instance, "m_currentZone");
            TestGame.Set(Singleton<ZoneManager>.Instance, "m_currentZone", zone);
            TestGame.RunFrames(1);
        }

        private readonly AssetReference m_scene;
        private readonly object m_loadedZone;

        public const int MAP_SIZE = 32;

        public Entity Player { get; }

        /// <summary>
        /// The current zone's entity, the shipped base camp: a 32x32 tile map of buildable ground with
        /// foundations, 2x2 tiles a cell.
        /// </summary>
        public Entity Zone { get; }

        public static ConfigId ZoneId => ECS.GetShared<ZoneComponent>(ECS.CurrentZoneQuery.GetSingletonEntity()).Zone;

        public static EntityManager Em => ECS.EntityManager;

        public static T Config<T>(long high, long low) where T : DatabaseObject
        {
            return SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<T>(new ConfigId { m_high = high, m_low = low });
        }

        public static List<T> Heard<T>(EventBusEvent<T> e)
        {
            var heard = new List<T>();
            EventBus.AddListener(e, heard.Add);
            return heard;
        }

        /// <summary>
        /// The warehouse of a new game: every item type, the default capacity.
        /// </summary>
        public IStorage Warehouse()
        {
            InventorySystem.Instance.AddStorage(StorageType.Warehouse, new CombinedStorage(ItemTypeMaskExtensions.ItemMasksAll));
            return InventorySystem.Instance.GetStorage(StorageType.Warehouse);
        }

        /// <summary>
        /// Advances the day as the day's end does, and runs the frames its daily systems and their
        /// follow-ups (buffered changes, requirement counters) take.
        /// </summary>
        public void NextDay()
        {
            ECS.GetExistingSystem<DaySystem>().NextDay();
            TestGame.RunFrames(6);
        }

        /// <summary>
        /// The log holds no exception: neither the part under test nor the rest of the world logged one.
        /// </summary>
        public void AssertNoExceptionFrom(string part)
        {
            Assert.False(TestGame.Log.Contains("Exception: "), part + ": " + TestGame.Log);
        }

        public void Dispose()
        {
            TestGame.Set(Singleton<ZoneManager>.Instance, "m_currentZone", m_loadedZone);
            m_scene.UnLoadScene();
            InventorySystem.Instance.Clear();
            ECS.DestroyWorld();
            TestGame.ClearEventBus();
        }
    }
}
