// Stand-in for Unity.Entities.World: owns an EntityManager, its systems and its time.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Core;

namespace Unity.Entities
{
    public class World : IDisposable
    {
        readonly List<ComponentSystemBase> m_Systems = new List<ComponentSystemBase>();
        readonly EntityStore m_Store;
        TimeData m_Time;

        public World(string name)
        {
            Name = name;
            m_Store = new EntityStore(this);
        }

        public static World DefaultGameObjectInjectionWorld { get; set; }

        public string Name { get; }

        public bool IsCreated => m_Store.IsCreated;

        public EntityManager EntityManager => new EntityManager(m_Store);

        public TimeData Time => m_Time;

        /// <summary>
        /// Unity.Entities gives each world a rewindable allocator of its own; this stub hands out
        /// Allocator.Temp instead.
        /// </summary>
        public UpdateAllocatorHandle UpdateAllocator => default;

        public struct UpdateAllocatorHandle
        {
            public Allocator ToAllocator => Allocator.Temp;
        }

        public void SetTime(TimeData newTimeData)
        {
            m_Time = newTimeData;
        }

        ComponentSystemBase AddSystem(ComponentSystemBase system)
        {
            if (!IsCreated)
            {
                throw new InvalidOperationException($"World {Name} is disposed.");
            }
            m_Systems.Add(system);
            try
            {
                system.Create(this);
            }
            catch
            {
                m_Systems.Remove(system);
                throw;
            }
            return system;
        }

        internal List<ComponentSystemBase> GetOrCreateSystems(IEnumerable<Type> types)
        {
            var systems = new List<ComponentSystemBase>();
            var added = new List<ComponentSystemBase>();
            foreach (var type in types)
            {
                try
                {
                    var system = GetExistingSystem(type);
                    if (system == null)
                    {
                        system = (ComponentSystemBase)Activator.CreateInstance(type);
                        m_Systems.Add(system);
                        added.Add(system);
                    }
                    systems.Add(system);
                }
                catch (Exception exception)
                {
                    LogException(exception);
                }
            }
            foreach (var system in added)
            {
                try
                {
                    system.Create(this);
                }
                catch (Exception exception)
                {
                    m_Systems.Remove(system);
                    systems.Remove(system);
                    LogException(exception);
                }
            }
            return systems;
        }

        public T GetOrCreateSystem<T>() where T : ComponentSystemBase, new()
        {
            return GetExistingSystem<T>() ?? (T)AddSystem(new T());
        }

        public ComponentSystemBase GetOrCreateSystem(Type type)
        {
            return GetExistingSystem(type) ?? AddSystem((ComponentSystemBase)Activator.CreateInstance(type));
        }

        public T GetExistingSystem<T>() where T : ComponentSystemBase
        {
            return (T)GetExistingSystem(typeof(T));
        }

        public ComponentSystemBase GetExistingSystem(Type type)
        {
            return m_Systems.FirstOrDefault(s => s.GetType() == type);
        }

        public T GetExistingSystemManaged<T>() where T : ComponentSystemBase
        {
            return GetExistingSystem<T>();
        }

        /// <summary>
        /// A second call just returns here, while Unity.Entities throws ArgumentException when a
        /// world that is already disposed is disposed again.
        /// </summary>
        public void Dispose()
        {
            if (!IsCreated)
            {
                return;
            }
            for (var i = m_Systems.Count - 1; i >= 0; i--)
            {
                try
                {
                    m_Systems[i].Destroy();
                }
                catch (Exception exception)
                {
                    LogException(exception);
                }
            }
            m_Systems.Clear();
            m_Store.Dispose();
            WorldPlayerLoop.Remove(this);
            if (DefaultGameObjectInjectionWorld == this)
            {
                DefaultGameObjectInjectionWorld = null;
            }
        }

        internal static void LogException(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

    }
}
