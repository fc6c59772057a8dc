// Stand-in for Unity.Entities.EntityCommandBuffer: records structural changes and plays them back on an EntityManager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Collections;

namespace Unity.Entities
{
    public struct EntityCommandBuffer : IDisposable
    {
        internal sealed class Data
        {
            public readonly List<(int Key, Action<PlaybackState> Command)> Commands = new List<(int, Action<PlaybackState>)>();
            public int Deferred;
            public bool Disposed;
            public bool Played;
        }

        internal sealed class PlaybackState
        {
            public EntityManager Manager;
            public readonly Dictionary<int, Entity> Created = new Dictionary<int, Entity>();

            public Entity Map(Entity entity)
            {
                if (entity.Index >= 0)
                {
                    return entity;
                }
                return Created.TryGetValue(entity.Index, out var created) ? created : throw new InvalidOperationException($"{entity} was not created by this command buffer.");
            }

            public T Patch<T>(T value)
            {
                return Remap<T>.Fields.Length == 0 ? value : (T)Remap<T>.Apply(value, Map);
            }
        }

        static class Remap<T>
        {
            public static readonly FieldInfo[] Fields = FieldsOf(typeof(T));

            static FieldInfo[] FieldsOf(Type type)
            {
                return type.IsPrimitive || type.IsEnum || !type.IsValueType ? Array.Empty<FieldInfo>() : type
                    .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(Entity) || (f.FieldType != type && FieldsOf(f.FieldType).Length > 0)).ToArray();
            }

            public static object Apply(object boxed, Func<Entity, Entity> map)
            {
                foreach (var field in FieldsOfType(boxed.GetType()))
                {
                    var value = field.GetValue(boxed);
                    field.SetValue(boxed, value is Entity entity ? map(entity) : Apply(value, map));
                }
                return boxed;
            }

            static FieldInfo[] FieldsOfType(Type type)
            {
                return type == typeof(T) ? Fields : FieldsOf(type);
            }
        }

        internal Data m_Data;

        public EntityCommandBuffer(Allocator label)
        {
            m_Data = new Data();
        }

        public bool IsCreated => m_Data != null && !m_Data.Disposed;

        internal void Record(int key, Action<PlaybackState> command)
        {
            if (!IsCreated)
            {
                throw new InvalidOperationException("The EntityCommandBuffer has been disposed.");
            }
            m_Data.Commands.Add((key, command));
        }

        internal Entity Create(int key)
        {
            var entity = new Entity { Index = -(++m_Data.Deferred), Version = 1 };
            Record(key, p => p.Created[entity.Index] = p.Manager.CreateEntity());
            return entity;
        }

        internal DynamicBuffer<T> Buffer<T>(int key, Entity entity, bool add) where T : struct, IBufferElementData
        {
            var storage = new DynamicBuffer<T>(new BufferStorage());
            Record(key, p =>
            {
                var target = p.Map(entity);
                if (add)
                {
                    p.Manager.AddComponent<T>(target);
                }
                var buffer = p.Manager.GetBuffer<T>(target);
                buffer.Clear();
                foreach (var element in storage)
                {
                    buffer.Add(p.Patch(element));
                }
            });
            return storage;
        }

        public Entity CreateEntity()
        {
            return Create(0);
        }

        public void DestroyEntity(Entity entity)
        {
            Record(0, p => p.Manager.DestroyEntity(p.Map(entity)));
        }

        public void AddComponent<T>(Entity entity) where T : struct, IComponentData
        {
            Record(0, p => p.Manager.AddComponent<T>(p.Map(entity)));
        }

        public void AddComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            Record(0, p => p.Manager.AddComponentData(p.Map(entity), p.Patch(component)));
        }

        public void AddComponent(Entity entity, ComponentType componentType)
        {
            Record(0, p => p.Manager.AddComponent(p.Map(entity), componentType));
        }

        public void AddComponent<T>(EntityQuery query)
        {
            Record(0, p =>
            {
                foreach (var entity in query.Entities(true))
                {
                    p.Manager.AddComponent<T>(entity);
                }
            });
        }

        public void SetComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            Record(0, p => p.Manager.SetComponentData(p.Map(entity), p.Patch(component)));
        }

        public void RemoveComponent<T>(Entity entity)
        {
            Record(0, p => p.Manager.RemoveComponent<T>(p.Map(entity)));
        }

        public void RemoveComponent(Entity entity, ComponentType componentType)
        {
            Record(0, p => p.Manager.RemoveComponent(p.Map(entity), componentType));
        }

        public void AddSharedComponent<T>(Entity entity, T component) where T : struct, ISharedComponentData
        {
            Record(0, p => p.Manager.AddSharedComponentData(p.Map(entity), p.Patch(component)));
        }

        public void SetSharedComponent<T>(Entity entity, T component) where T : struct, ISharedComponentData
        {
            Record(0, p => p.Manager.SetSharedComponentData(p.Map(entity), p.Patch(component)));
        }

        public DynamicBuffer<T> AddBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return Buffer<T>(0, entity, true);
        }

        public DynamicBuffer<T> SetBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return Buffer<T>(0, entity, false);
        }

        public void AppendToBuffer<T>(Entity entity, T element) where T : struct, IBufferElementData
        {
            Record(0, p => p.Manager.GetBuffer<T>(p.Map(entity)).Add(p.Patch(element)));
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
            var playback = new PlaybackState { Manager = manager };
            foreach (var (_, command) in m_Data.Commands.OrderBy(c => c.Key).ToList())
            {
                command(playback);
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

        public ParallelWriter AsParallelWriter()
        {
            return new ParallelWriter { m_Buffer = this };
        }

        public struct ParallelWriter
        {
            internal EntityCommandBuffer m_Buffer;

            public Entity CreateEntity(int sortKey)
            {
                return m_Buffer.Create(sortKey);
            }

            public void DestroyEntity(int sortKey, Entity entity)
            {
                m_Buffer.Record(sortKey, p => p.Manager.DestroyEntity(p.Map(entity)));
            }

            public void AddComponent<T>(int sortKey, Entity entity) where T : struct, IComponentData
            {
                m_Buffer.Record(sortKey, p => p.Manager.AddComponent<T>(p.Map(entity)));
            }

            public void AddComponent<T>(int sortKey, Entity entity, T component) where T : struct, IComponentData
            {
                m_Buffer.Record(sortKey, p => p.Manager.AddComponentData(p.Map(entity), p.Patch(component)));
            }

            public void SetComponent<T>(int sortKey, Entity entity, T component) where T : struct, IComponentData
            {
                m_Buffer.Record(sortKey, p => p.Manager.SetComponentData(p.Map(entity), p.Patch(component)));
            }

            public void RemoveComponent<T>(int sortKey, Entity entity)
            {
                m_Buffer.Record(sortKey, p => p.Manager.RemoveComponent<T>(p.Map(entity)));
            }
        }
    }
}
