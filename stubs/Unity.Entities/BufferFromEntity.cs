// Stand-in for Unity.Entities.BufferFromEntity<T>: gets one buffer type by entity.
namespace Unity.Entities
{
    public struct BufferFromEntity<T> where T : struct, IBufferElementData
    {
        readonly EntityStore m_Store;
        readonly bool m_IsReadOnly;

        internal BufferFromEntity(EntityStore store, bool isReadOnly)
        {
            m_Store = store;
            m_IsReadOnly = isReadOnly;
        }

        public DynamicBuffer<T> this[Entity entity] => new DynamicBuffer<T>(m_Store.Buffer<T>(entity, !m_IsReadOnly));

        public bool HasComponent(Entity entity)
        {
            return m_Store.Has(entity, TypeManager.GetTypeIndex<T>());
        }
    }
}
