using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Tests.Economy
{
    /// <summary>
    /// A game as a session has it: the default world with every system, the game-data singletons and
    /// the config scene, whose game-state manager makes the storages; torn down after the test.
    /// </summary>
    internal sealed class EconomyGame : IDisposable
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private readonly List<GameObject> m_configScene;

        public EconomyGame()
        {
            TestGame.Start();
            ECS.CreateWorld("Default World");
            foreach (Func<object> create in GameSingletons.CreateMethods)
            {
                create();
            }
            m_configScene = Framework.FrameworkScope.ConfigScene(Framework.FrameworkScope.LoadConfigScene);
            TestGame.RunFrames(1);
        }

        public static EntityManager Entities => ECS.EntityManager;

        public static ItemConfig Item(string name) => Database<ItemConfig>(name);

        public static T Database<T>(string name) where T : DatabaseObject
        {
            return (T)new List<DatabaseObject>(ObjectDatabase.Instance.GetObjects()).Find(o => o.name == name);
        }

        /// <summary>
        /// Gives the entity its spawned object, as the spawn system does.
        /// </summary>
        public static Entity Spawned(Entity entity, GameObject instance = null)
        {
            Entities.AddComponentData(entity, new LocalToWorld());
            instance = instance ?? new GameObject(entity.ToString());
            s_objects.Add(instance);
            Entities.AddComponentObject(entity, new UnityInstanceComponent { Instance = instance });
            return entity;
        }

        /// <summary>
        /// Ends the day as the day system does: the next frame runs the daily systems once, the one
        /// after drops the day's tag.
        /// </summary>
        public static void NextDay()
        {
            ECS.GetExistingSystem<DaySystem>().NextDay();
            TestGame.RunFrames(2);
        }

        /// <summary>
        /// Records every dispatch of an event from now on.
        /// </summary>
        public static List<T> Listen<T>(EventBusEvent<T> e)
        {
            var heard = new List<T>();
            EventBus.AddListener(e, heard.Add);
            return heard;
        }

        public void Dispose()
        {
            m_configScene.ForEach(UnityEngine.Object.DestroyImmediate);
            s_objects.ForEach(UnityEngine.Object.DestroyImmediate);
            s_objects.Clear();
            foreach (Action destroy in GameSingletons.DestroyMethods)
            {
                destroy();
            }
            ECS.DestroyWorld();
            // The game data keeps the player it found in the world just gone.
            TestGame.Set(GameData.Instance, "m_playerEntity", Entity.Null);
            TestGame.Set(GameData.Instance, "m_player", null);
            TestGame.ClearEventBus();
        }
    }
}
