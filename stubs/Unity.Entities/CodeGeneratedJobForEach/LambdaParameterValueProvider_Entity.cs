// Stand-in for Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_Entity: hands generated lambdas their entity.
namespace Unity.Entities.CodeGeneratedJobForEach
{
    public struct LambdaParameterValueProvider_Entity
    {
        public void ScheduleTimeInitialize(ComponentSystemBase system, bool isReadOnly)
        {
        }

        public Runtime PrepareToExecuteOnEntitiesIn(ref ArchetypeChunk chunk)
        {
            return new Runtime { m_Chunk = new ChunkHandle(chunk) };
        }

        public StructuralChangeRuntime PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
        {
            return default;
        }

        public struct Runtime
        {
            internal ChunkHandle m_Chunk;

            public Entity For(int i)
            {
                return m_Chunk.Chunk.Entities[i];
            }
        }

        public struct StructuralChangeRuntime
        {
            public Entity For(Entity entity)
            {
                return entity;
            }
        }
    }

    internal struct ChunkHandle
    {
        readonly int m_StoreId;
        readonly int m_ChunkId;

        public ChunkHandle(ArchetypeChunk chunk)
        {
            m_StoreId = chunk.m_Store.Id;
            m_ChunkId = chunk.m_Chunk.Id;
        }

        public Chunk Chunk => EntityStore.FromId(m_StoreId).ChunksById[m_ChunkId];
    }
}
