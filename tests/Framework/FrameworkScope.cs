using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.Localization;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.ZoneManagement;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Framework
{
    /// <summary>
    /// One test's share of the game: the default world, the config scene's UI objects, configs added
    /// to the object database, listeners; Dispose takes them out again and clears the event bus.
    /// </summary>
    internal sealed class FrameworkScope : IDisposable
    {
        private readonly List<DatabaseObject> m_configs = new List<DatabaseObject>();
        private readonly List<Action> m_undo = new List<Action>();

        public FrameworkScope()
        {
            TestGame.Start();
            // No frame: the test's thread takes the game's main-thread context, so what the game
            // awaits from calls made here resumes on frames, not on the test runner's threads.
            TestGame.RunFrames(0);
            TestGame.ClearEventBus();
        }

        public void World()
        {
            ECS.CreateWorld("Framework");
            // The game data is initialized before a zone loads, as the game's start initializes it.
            TestGame.Await(GameData.Instance.Init());
            m_undo.Add(() =>
            {
                TestGame.Await(GameData.Instance.Deinit());
                // The zone's spawned objects go with the world.
                Object.Destroy((GameObject)TestGame.Get(ECS.GetExistingSystem<SpawnSystem>(), "m_container"));
                ECS.DestroyWorld();
                // The game data caches the player's entity, which is gone with the world.
                SingletonReflection.GetDestroyMethod(typeof(GameData)).Invoke(null, null);
            });
        }

        /// <summary>
        /// A zone manager with the loading stages GameInitialization registers.
        /// </summary>
        public static ZoneManager ZoneManager() => WithStages(new ZoneManager());

        public static ZoneManager WithStages(ZoneManager manager)
        {
            manager.RegisterSystem<UIClearZoneSystem>(-1);
            manager.RegisterSystem<SceneLoadingSystem>(0);
            manager.RegisterSystem<SpawnEntityZoneSystem>(1);
            manager.RegisterSystem<PlayerSpawnSystem>(2);
            manager.RegisterSystem<ZoneObjectsLoadAwaitSystem>(3);
            manager.RegisterSystem<ZoneReadySystem>(4);
            manager.RegisterSystem<MissionZoneSystem>(5);
            manager.RegisterSystem<ZoneDataSystem>(6);
            manager.RegisterSystem<WaitingForPlayerSystem>(7);
            return manager;
        }

        /// <summary>
        /// The config scene's objects (the UI manager, its pool, the input, game state and localization
        /// managers, the main camera...), loaded from the shipped scene as the game loads it; they go when
        /// the scope ends.
        /// </summary>
        public UIManager UI()
        {
            List<GameObject> roots = ConfigScene(LoadConfigScene);
            m_undo.Add(() =>
            {
                Destroy(roots);
                SingletonReflection.GetDestroyMethod(typeof(InventorySystem)).Invoke(null, null);
            });
            return UIManager.Instance;
        }

        public static void LoadConfigScene() => SceneManager.LoadSceneAsync(GameConfiguration.Instance.ConfigScene.AssetGUID, LoadSceneMode.Additive);

        /// <summary>
        /// The root objects that a load of the config scene makes, the input and game state managers
        /// counted in, which move themselves out of it as they wake.
        /// </summary>
        public static List<GameObject> ConfigScene(Action load)
        {
            var roots = new List<GameObject>();
            UnityAction<Scene, LoadSceneMode> loaded = (scene, mode) =>
            {
                if (scene.name == GameConfiguration.Instance.ConfigScene.AssetGUID)
                {
                    roots.AddRange(scene.GetRootGameObjects());
                    roots.Add(InputManager.Instance.gameObject);
                    roots.Add(GameStateManager.Instance.gameObject);
                }
            };
            SceneManager.sceneLoaded += loaded;
            load();
            SceneManager.sceneLoaded -= loaded;
            return roots;
        }

        public static void Destroy(List<GameObject> roots)
        {
            foreach (GameObject root in roots)
            {
                Object.Destroy(root);
            }
            TestGame.RunFrames();
        }

        /// <summary>
        /// A config with a new id, indexed in the object database as a shipped one would be.
        /// </summary>
        public T Config<T>(string name) where T : DatabaseObject
        {
            var config = ScriptableObject.CreateInstance<T>();
            config.name = name;
            TestGame.Set(config, "m_id", ConfigId.CreateNew());
            m_configs.Add(config);
            Storage.Add(config);
            ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            return config;
        }

        /// <summary>
        /// The payloads of an event, in the order they are dispatched.
        /// </summary>
        public List<T> Record<T>(EventBusEvent<T> e)
        {
            var heard = new List<T>();
            EventBus.AddListener<T>(e, heard.Add);
            return heard;
        }

        public void Undo(Action undo) => m_undo.Add(undo);

        /// <summary>
        /// Runs frames until the task ends. The game waits on real-time delays (Task.Delay), so
        /// frames are spread over real time, as the player's are.
        /// </summary>
        public static void Pump(Task task, int seconds = 30)
        {
            RunUntil(() => task.IsCompleted, seconds);
            task.GetAwaiter().GetResult();
        }

        public static T Pump<T>(Task<T> task, int seconds = 30)
        {
            Pump((Task)task, seconds);
            return task.Result;
        }

        public static void RunUntil(Func<bool> condition, int seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < seconds)
            {
                TestGame.RunFrames();
                Thread.Sleep(1);
            }
            Assert.True(condition(), $"not reached within {seconds} s");
        }

        public void Dispose()
        {
            for (int i = m_undo.Count - 1; i >= 0; i--)
            {
                m_undo[i]();
            }
            if (m_configs.Count > 0)
            {
                Storage.RemoveAll(m_configs.Contains);
                ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            }
            TestGame.RunFrames();
            TestGame.ClearEventBus();
        }

        private static List<DatabaseObject> Storage => ((UnityObjectsStorage)TestGame.Get(ObjectDatabase.Instance, "m_storage")).Objects;
    }
}
