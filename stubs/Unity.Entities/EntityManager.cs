// Stand-in for Unity.Entities.EntityManager: creates and destroys entities and reads and writes their components.
using System;
using System.Linq;
using Unity.Collections;

namespace Unity.Entities
{
    public struct EntityManager : IEquatable<EntityManager>
    {
        internal EntityStore m_Store;

        internal EntityManager(EntityStore store)
        {
            m_Store = store;
        }

        public World World => m_Store?.World;

        public Entity CreateEntity()
        {
            return m_Store.Create(m_Store.GetArchetype(Array.Empty<int>()));
        }

        public Entity CreateEntity(params ComponentType[] types)
        {
            return m_Store.Create(m_Store.GetArchetype(types.Select(t => t.TypeIndex)));
        }

        public void DestroyEntity(Entity entity)
        {
            m_Store.Destroy(entity);
        }

        public void DestroyEntity(NativeArray<Entity> entities)
        {
            foreach (var entity in entities)
            {
                m_Store.Destroy(entity);
            }
        }

        public void DestroyEntity(EntityQuery query)
        {
            foreach (var entity in query.Entities(true))
            {
                m_Store.Destroy(entity);
            }
        }

        public bool Exists(Entity entity)
        {
            return m_Store.Exists(entity);
        }

        public bool HasComponent<T>(Entity entity)
        {
            return m_Store.Has(entity, TypeManager.GetTypeIndex<T>());
        }

        public bool HasComponent(Entity entity, ComponentType type)
        {
            return m_Store.Has(entity, type.TypeIndex);
        }

        public bool AddComponent<T>(Entity entity)
        {
            return m_Store.AddType(entity, TypeManager.GetTypeIndex<T>());
        }

        public bool AddComponent(Entity entity, ComponentType type)
        {
            return m_Store.AddType(entity, type.TypeIndex);
        }

        public bool AddComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            var added = AddComponent<T>(entity);
            SetComponentData(entity, componentData);
            return added;
        }

        public bool RemoveComponent<T>(Entity entity)
        {
            return m_Store.RemoveType(entity, TypeManager.GetTypeIndex<T>());
        }

        public bool RemoveComponent(Entity entity, ComponentType type)
        {
            return m_Store.RemoveType(entity, type.TypeIndex);
        }

        public T GetComponentData<T>(Entity entity) where T : struct, IComponentData
        {
            return m_Store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), false);
        }

        public void SetComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            m_Store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), true) = componentData;
        }

        public void AddComponentObject(Entity entity, object componentData)
        {
            var typeIndex = TypeManager.GetTypeIndex(componentData.GetType());
            m_Store.AddType(entity, typeIndex);
            m_Store.SetObject(entity, typeIndex, componentData);
        }

        public T GetComponentObject<T>(Entity entity)
        {
            return (T)m_Store.GetObject(entity, TypeManager.GetTypeIndex<T>());
        }

        public bool AddSharedComponentData<T>(Entity entity, T componentData) where T : struct, ISharedComponentData
        {
            var typeIndex = TypeManager.GetTypeIndex<T>();
            var index = m_Store.SharedIndexOf(componentData, true);
            if (m_Store.AddType(entity, typeIndex, index))
            {
                return true;
            }
            m_Store.SetShared(entity, typeIndex, index);
            return false;
        }

        public void SetSharedComponentData<T>(Entity entity, T componentData) where T : struct, ISharedComponentData
        {
            m_Store.SetShared(entity, TypeManager.GetTypeIndex<T>(), m_Store.SharedIndexOf(componentData, true));
        }

        public T GetSharedComponentData<T>(Entity entity) where T : struct, ISharedComponentData
        {
            return m_Store.GetShared<T>(entity);
        }

        public DynamicBuffer<T> AddBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            AddComponent<T>(entity);
            return GetBuffer<T>(entity);
        }

        public DynamicBuffer<T> GetBuffer<T>(Entity entity, bool isReadOnly = false) where T : struct, IBufferElementData
        {
            return new DynamicBuffer<T>(m_Store.Buffer<T>(entity, !isReadOnly));
        }

        public EntityQuery CreateEntityQuery(params ComponentType[] requiredComponents)
        {
            return new EntityQuery(m_Store, null, EntityQueryDesc.FromTypes(requiredComponents));
        }

        public EntityQuery CreateEntityQuery(params EntityQueryDesc[] queryDesc)
        {
            return new EntityQuery(m_Store, null, queryDesc);
        }

        public NativeArray<ComponentType> GetComponentTypes(Entity entity, Allocator allocator = Allocator.Temp)
        {
            var chunk = m_Store.ChunkOf(entity, out _);
            var types = chunk.Archetype.Types.Where(t => t != TypeManager.GetTypeIndex<CleanupEntity>()).Select(ComponentType.FromTypeIndex).ToArray();
            return new NativeArray<ComponentType> { m_Buffer = types };
        }

        public void SetName(Entity entity, string name)
        {
            m_Store.ChunkOf(entity, out _);
            m_Store.Names[entity.Index] = name;
        }

        public string GetName(Entity entity)
        {
            return m_Store.Names.TryGetValue(entity.Index, out var name) ? name : "";
        }

        public bool Equals(EntityManager other)
        {
            return m_Store == other.m_Store;
        }

        public override bool Equals(object obj)
        {
            return obj is EntityManager other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_Store == null ? 0 : m_Store.GetHashCode();
        }

        public static bool operator ==(EntityManager a, EntityManager b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(EntityManager a, EntityManager b)
        {
            return !a.Equals(b);
        }
    }
}
