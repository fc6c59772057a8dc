using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Tests.Progression
{
    /// <summary>
    /// One test's share of the game: configs it adds to the object database, game singletons it
    /// builds afresh, listeners it records; Dispose takes them out again and clears the event bus.
    /// </summary>
    internal sealed class ProgressionScope : IDisposable
    {
        private readonly List<DatabaseObject> m_configs = new List<DatabaseObject>();
        private readonly List<Action> m_undo = new List<Action>();

        public ProgressionScope()
        {
            TestGame.Start();
            TestGame.ClearEventBus();
        }

        /// <summary>
        /// A config with a new id and the given serialized fields (name, value, ...), indexed in
        /// the object database as a shipped one would be.
        /// </summary>
        public T Config<T>(string name, params object[] fields) where T : DatabaseObject
        {
            var config = ScriptableObject.CreateInstance<T>();
            config.name = name;
            TestGame.Set(config, "m_id", ConfigId.CreateNew());
            for (int i = 0; i < fields.Length; i += 2)
            {
                TestGame.Set(config, (string)fields[i], fields[i + 1]);
            }
            m_configs.Add(config);
            Storage.Add(config);
            ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            return config;
        }

        /// <summary>
        /// The game singleton built anew (as a new game builds it), dropped again at the end.
        /// </summary>
        public T Fresh<T>() where T : Singleton<T>, new()
        {
            Destroy<T>();
            m_undo.Add(Destroy<T>);
            return Singleton<T>.Instance;
        }

        /// <summary>
        /// The game singleton built anew and initialized, as the game's start does; deinitialized
        /// at the end.
        /// </summary>
        public T Initialized<T>() where T : Singleton<T>, IInitializable, new()
        {
            T instance = Fresh<T>();
            TestGame.Await(instance.Init());
            m_undo.Add(() => TestGame.Await(instance.Deinit()));
            return instance;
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

        public void Dispose()
        {
            for (int i = m_undo.Count - 1; i >= 0; i--)
            {
                m_undo[i]();
            }
            Storage.RemoveAll(m_configs.Contains);
            ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            TestGame.RunFrames();
            TestGame.ClearEventBus();
        }

        private static List<DatabaseObject> Storage => ((UnityObjectsStorage)TestGame.Get(ObjectDatabase.Instance, "m_storage")).Objects;

        private static void Destroy<T>() where T : Singleton<T>, new()
        {
            SingletonReflection.GetDestroyMethod(typeof(T)).Invoke(null, null);
        }
    }
}
