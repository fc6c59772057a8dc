// Stand-in for Unity.Entities.EntityCommandBuffer: records structural changes and plays them back on an EntityManager.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;

namespace Unity.Entities
{
    public struct EntityCommandBuffer : IDisposable
    {
        internal sealed class Data
        {
            public readonly List<Action<EntityManager>> Commands = new List<Action<EntityManager>>();
            public readonly Dictionary<int, Entity> Created = new Dictionary<int, Entity>();
            public bool Disposed;
            public bool Played;

            public Entity Map(Entity entity)
            {
                return entity.Index >= 0 ? entity : Created[entity.Index];
            }
        }

        internal Data m_Data;

        /// <summary>
        /// The allocator label is ignored and the buffer lives on the managed heap, whereas Unity
        /// allocates the buffer's memory with the given allocator.
        /// </summary>
        public EntityCommandBuffer(Allocator label)
        {
            m_Data = new Data();
        }

        public bool IsCreated => m_Data != null && !m_Data.Disposed;

        void Record(Entity entity, Action<EntityManager, Entity> command)
        {
            if (!IsCreated)
            {
                throw new InvalidOperationException("The EntityCommandBuffer has been disposed.");
            }
            var data = m_Data;
            data.Commands.Add(m => command(m, data.Map(entity)));
        }

        public Entity CreateEntity()
        {
            var data = m_Data;
            var entity = new Entity { Index = -(data.Created.Count + data.Commands.Count + 1), Version = 1 };
            Record(Entity.Null, (m, _) => data.Created[entity.Index] = m.CreateEntity());
            return entity;
        }

        public void DestroyEntity(Entity entity)
        {
            Record(entity, (m, e) => m.DestroyEntity(e));
        }

        public void AddComponent<T>(Entity entity) where T : struct, IComponentData
        {
            Record(entity, (m, e) => m.AddComponent<T>(e));
        }

        public void AddComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            Record(entity, (m, e) => m.AddComponentData(e, component));
        }

        public void AddComponent<T>(EntityQuery query)
        {
            Record(Entity.Null, (m, _) =>
            {
                foreach (var entity in query.Entities(true))
                {
                    m.AddComponent<T>(entity);
                }
            });
        }

        public void SetComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            Record(entity, (m, e) => m.SetComponentData(e, component));
        }

        public void RemoveComponent<T>(Entity entity)
        {
            Record(entity, (m, e) => m.RemoveComponent<T>(e));
        }

        public DynamicBuffer<T> AddBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            var recorded = new DynamicBuffer<T>(new BufferStorage());
            Record(entity, (m, e) =>
            {
                m.AddComponent<T>(e);
                m.GetBuffer<T>(e).m_Storage.CopyFrom(recorded.m_Storage);
            });
            return recorded;
        }

        public void AppendToBuffer<T>(Entity entity, T element) where T : struct, IBufferElementData
        {
            Record(entity, (m, e) => m.GetBuffer<T>(e).Add(element));
        }

        public void Playback(EntityManager manager)
        {
            if (!IsCreated)
            {
                throw new InvalidOperationException("The EntityCommandBuffer has been disposed.");
            }
            if (m_Data.Played)
            {
                throw new InvalidOperationException("The EntityCommandBuffer has already been played back.");
            }
            m_Data.Played = true;
            foreach (var command in m_Data.Commands.ToList())
            {
                command(manager);
            }
        }

        public void Dispose()
        {
            if (m_Data != null)
            {
                m_Data.Disposed = true;
                m_Data.Commands.Clear();
            }
        }
    }
}
