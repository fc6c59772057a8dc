// Stand-in for Unity.Entities.ComponentDataFromEntity<T>: reads and writes one component type by entity.
namespace Unity.Entities
{
    public struct ComponentDataFromEntity<T> where T : struct, IComponentData
    {
        readonly EntityStore m_Store;
        readonly bool m_IsReadOnly;

        internal ComponentDataFromEntity(EntityStore store, bool isReadOnly)
        {
            m_Store = store;
            m_IsReadOnly = isReadOnly;
        }

        public T this[Entity entity]
        {
            get => m_Store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), false);
            set => m_Store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), !m_IsReadOnly) = value;
        }

        public bool HasComponent(Entity entity)
        {
            return m_Store.Has(entity, TypeManager.GetTypeIndex<T>());
        }
    }
}
