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
        static readonly List<World> s_All = new List<World>();
        readonly List<ComponentSystemBase> m_Systems = new List<ComponentSystemBase>();
        readonly EntityStore m_Store;
        TimeData m_Time;

        public World(string name)
        {
            Name = name;
            m_Store = new EntityStore(this);
            s_All.Add(this);
        }

        public static World DefaultGameObjectInjectionWorld { get; set; }

        public static IReadOnlyList<World> All => s_All;

        public string Name { get; }

        public bool IsCreated => m_Store.IsCreated;

        public EntityManager EntityManager => new EntityManager(m_Store);

        public TimeData Time => m_Time;

        public IReadOnlyList<ComponentSystemBase> Systems => m_Systems;

        public UpdateAllocatorHandle UpdateAllocator => default;

        public struct UpdateAllocatorHandle
        {
            public Allocator ToAllocator => Allocator.Temp;
        }

        internal event Action Disposing;

        public void SetTime(TimeData newTimeData)
        {
            m_Time = newTimeData;
        }

        public T CreateSystem<T>() where T : ComponentSystemBase, new()
        {
            return (T)AddSystem(new T());
        }

        public ComponentSystemBase CreateSystem(Type type)
        {
            return AddSystem((ComponentSystemBase)Activator.CreateInstance(type));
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

        public T GetOrCreateSystem<T>() where T : ComponentSystemBase, new()
        {
            return GetExistingSystem<T>() ?? CreateSystem<T>();
        }

        public ComponentSystemBase GetOrCreateSystem(Type type)
        {
            return GetExistingSystem(type) ?? CreateSystem(type);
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

        public void DestroySystem(ComponentSystemBase system)
        {
            if (m_Systems.Remove(system))
            {
                foreach (var group in m_Systems.OfType<ComponentSystemGroup>())
                {
                    group.RemoveSystemFromUpdateList(system);
                }
                system.Destroy();
            }
        }

        public void Dispose()
        {
            if (!IsCreated)
            {
                return;
            }
            Disposing?.Invoke();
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
            s_All.Remove(this);
            if (DefaultGameObjectInjectionWorld == this)
            {
                DefaultGameObjectInjectionWorld = null;
            }
        }

        internal static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
