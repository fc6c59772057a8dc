// Stand-in for Unity.Entities.EntityQueryMask: tells whether an entity's archetype matches a query.
namespace Unity.Entities
{
    public struct EntityQueryMask
    {
        readonly EntityQuery m_Query;

        internal EntityQueryMask(EntityQuery query)
        {
            m_Query = query;
        }

        public bool Matches(Entity entity)
        {
            return m_Query != null && m_Query.m_Store.Exists(entity) && m_Query.Matches(m_Query.m_Store.ChunkOf(entity, out _).Archetype);
        }
    }
}
