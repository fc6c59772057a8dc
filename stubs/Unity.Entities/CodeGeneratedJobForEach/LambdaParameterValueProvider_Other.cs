// Stand-in for the Unity.Entities.CodeGeneratedJobForEach providers of shared, managed and buffer parameters, and the structural-change entity provider.
namespace Unity.Entities.CodeGeneratedJobForEach
{
    public struct LambdaParameterValueProvider_ISharedComponentData<T> where T : struct, ISharedComponentData
    {
        public void ScheduleTimeInitialize(ComponentSystemBase system, bool isReadOnly)
        {
        }

        public StructuralChangeRuntime PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
        {
            return new StructuralChangeRuntime { m_StoreId = system.EntityManager.m_Store.Id };
        }

        public struct StructuralChangeRuntime
        {
            internal int m_StoreId;

            public T For(Entity entity)
            {
                return EntityStore.FromId(m_StoreId).GetShared<T>(entity);
            }
        }
    }

    public struct LambdaParameterValueProvider_ManagedComponentData<T> where T : class
    {
        public void ScheduleTimeInitialize(ComponentSystemBase system, bool isReadOnly)
        {
        }

        public Runtime PrepareToExecuteOnEntitiesIn(ref ArchetypeChunk chunk)
        {
            return new Runtime { m_Chunk = new ChunkHandle(chunk), m_Column = chunk.m_Chunk.Archetype.ColumnOf(TypeManager.GetTypeIndex<T>()) };
        }

        public struct Runtime
        {
            internal ChunkHandle m_Chunk;
            internal int m_Column;

            public T For(int i)
            {
                return (T)m_Chunk.Chunk.Columns[m_Column].GetValue(i);
            }
        }
    }

    public struct LambdaParameterValueProvider_DynamicBuffer<T> where T : struct, IBufferElementData
    {
        public void ScheduleTimeInitialize(ComponentSystemBase system, bool isReadOnly)
        {
        }

        public StructuralChangeRuntime PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
        {
            return new StructuralChangeRuntime { m_StoreId = system.EntityManager.m_Store.Id };
        }

        public struct StructuralChangeRuntime
        {
            internal int m_StoreId;

            public DynamicBuffer<T> For(Entity entity)
            {
                return new DynamicBuffer<T>(EntityStore.FromId(m_StoreId).Buffer<T>(entity, true));
            }
        }
    }

    public struct StructuralChangeEntityProvider
    {
        public unsafe delegate void PerformLambdaDelegate(void* jobStructPtr, void* runtimesPtr, Entity entity);

        public void PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
        {
        }
    }
}
