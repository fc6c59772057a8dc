// Stand-in for Unity.Entities.ArchetypeChunk: one chunk of entities of one archetype, as job code sees it.
namespace Unity.Entities
{
    public struct ArchetypeChunk
    {
        internal readonly EntityStore m_Store;
        internal readonly Chunk m_Chunk;

        internal ArchetypeChunk(EntityStore store, Chunk chunk)
        {
            m_Store = store;
            m_Chunk = chunk;
        }

        public int Count => m_Chunk?.Count ?? 0;
    }
}
