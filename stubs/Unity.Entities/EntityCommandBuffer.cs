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
            public bool Disposed;
            public bool Played;
        }

        internal Data m_Data;

        public EntityCommandBuffer(Allocator label)
        {
            m_Data = new Data();
        }

        public bool IsCreated => m_Data != null && !m_Data.Disposed;

        void Record(Action<EntityManager> command)
        {
            if (!IsCreated)
            {
                throw new InvalidOperationException("The EntityCommandBuffer has been disposed.");
            }
            m_Data.Commands.Add(command);
        }

        public void DestroyEntity(Entity entity)
        {
            Record(m => m.DestroyEntity(entity));
        }

        public void AddComponent<T>(Entity entity) where T : struct, IComponentData
        {
            Record(m => m.AddComponent<T>(entity));
        }

        public void AddComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            Record(m => m.AddComponentData(entity, component));
        }

        public void AddComponent<T>(EntityQuery query)
        {
            Record(m =>
            {
                foreach (var entity in query.Entities(true))
                {
                    m.AddComponent<T>(entity);
                }
            });
        }

        public void SetComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            Record(m => m.SetComponentData(entity, component));
        }

        public void RemoveComponent<T>(Entity entity)
        {
            Record(m => m.RemoveComponent<T>(entity));
        }

        public DynamicBuffer<T> AddBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            var recorded = new DynamicBuffer<T>(new BufferStorage());
            Record(m =>
            {
                m.AddComponent<T>(entity);
                m.GetBuffer<T>(entity).m_Storage.CopyFrom(recorded.m_Storage);
            });
            return recorded;
        }

        public void AppendToBuffer<T>(Entity entity, T element) where T : struct, IBufferElementData
        {
            Record(m => m.GetBuffer<T>(entity).Add(element));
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
