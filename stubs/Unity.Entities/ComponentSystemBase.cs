// Stand-in for Unity.Entities.ComponentSystemBase: a system's life cycle, its queries and when it should run.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Core;

namespace Unity.Entities
{
    public abstract class ComponentSystemBase
    {
        internal readonly List<EntityQuery> m_Queries = new List<EntityQuery>();
        internal List<EntityQuery> m_Required;
        internal bool m_Running;
        internal bool m_Destroyed;
        bool m_AlwaysUpdate;
        World m_World;

        public World World => m_World;

        public EntityManager EntityManager => m_World.EntityManager;

        public bool Enabled { get; set; } = true;

        public TimeData Time => m_World.Time;

        public uint LastSystemVersion { get; internal set; }

        internal void Create(World world)
        {
            m_World = world;
            m_AlwaysUpdate = GetType().IsDefined(typeof(AlwaysUpdateSystemAttribute), true);
            OnCreateForCompiler();
            OnCreate();
        }

        internal void Destroy()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (m_Running)
            {
                m_Running = false;
                OnStopRunning();
            }
            m_Destroyed = true;
            OnDestroy();
        }

        protected internal virtual void OnCreateForCompiler()
        {
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnStartRunning()
        {
        }

        protected virtual void OnStopRunning()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public abstract void Update();

        internal void RunUpdate(Action onUpdate)
        {
            if (m_Destroyed)
            {
                return;
            }
            if (Enabled && ShouldRunSystem())
            {
                if (!m_Running)
                {
                    m_Running = true;
                    OnStartRunning();
                }
                var store = EntityManager.m_Store;
                store.GlobalVersion++;
                try
                {
                    onUpdate();
                }
                finally
                {
                    LastSystemVersion = store.GlobalVersion;
                }
            }
            else if (m_Running)
            {
                m_Running = false;
                OnStopRunning();
            }
        }

        public bool ShouldRunSystem()
        {
            if (m_AlwaysUpdate)
            {
                return true;
            }
            if (m_Required != null)
            {
                return m_Required.All(q => !q.IsEmptyIgnoreFilter);
            }
            return m_Queries.Count == 0 || m_Queries.Any(q => !q.IsEmptyIgnoreFilter);
        }

        public EntityQuery GetEntityQuery(params ComponentType[] componentTypes)
        {
            return GetEntityQuery(EntityQueryDesc.FromTypes(componentTypes));
        }

        public EntityQuery GetEntityQuery(params EntityQueryDesc[] queryDesc)
        {
            var query = m_Queries.FirstOrDefault(q => q.m_Descs.SequenceEqual(queryDesc));
            if (query == null)
            {
                query = new EntityQuery(EntityManager.m_Store, this, queryDesc);
                m_Queries.Add(query);
            }
            return query;
        }

        public void RequireForUpdate(EntityQuery query)
        {
            m_Required ??= new List<EntityQuery>();
            m_Required.Add(query);
        }

        public void RequireSingletonForUpdate<T>()
        {
            RequireForUpdate(GetEntityQuery(ComponentType.ReadOnly<T>()));
        }

        public bool HasSingleton<T>()
        {
            return !GetEntityQuery(ComponentType.ReadOnly<T>()).IsEmptyIgnoreFilter;
        }

        public T GetSingleton<T>() where T : struct, IComponentData
        {
            return GetEntityQuery(ComponentType.ReadOnly<T>()).GetSingleton<T>();
        }

        public Entity GetSingletonEntity<T>()
        {
            return GetEntityQuery(ComponentType.ReadOnly<T>()).GetSingletonEntity();
        }

        public bool TryGetSingletonEntity<T>(out Entity value)
        {
            var query = GetEntityQuery(ComponentType.ReadOnly<T>());
            bool single = query.CalculateEntityCount() == 1;
            value = single ? query.GetSingletonEntity() : Entity.Null;
            return single;
        }

        public ComponentDataFromEntity<T> GetComponentDataFromEntity<T>(bool isReadOnly = false) where T : struct, IComponentData
        {
            return new ComponentDataFromEntity<T>(EntityManager.m_Store, isReadOnly);
        }

        public BufferFromEntity<T> GetBufferFromEntity<T>(bool isReadOnly = false) where T : struct, IBufferElementData
        {
            return new BufferFromEntity<T>(EntityManager.m_Store, isReadOnly);
        }
    }
}
