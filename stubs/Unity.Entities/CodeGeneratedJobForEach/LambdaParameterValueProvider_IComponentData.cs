// Stand-in for Unity.Entities.CodeGeneratedJobForEach.LambdaParameterValueProvider_IComponentData<T>: component data for generated lambdas.
using System.Collections.Generic;

namespace Unity.Entities.CodeGeneratedJobForEach
{
    public struct LambdaParameterValueProvider_IComponentData<T> where T : struct, IComponentData
    {
        int m_StoreId;
        bool m_IsReadOnly;

        public void ScheduleTimeInitialize(ComponentSystemBase system, bool isReadOnly)
        {
            m_StoreId = system.EntityManager.m_Store.Id;
            m_IsReadOnly = isReadOnly;
        }

        public Runtime PrepareToExecuteOnEntitiesIn(ref ArchetypeChunk chunk)
        {
            var column = chunk.m_Chunk.Archetype.ColumnOf(TypeManager.GetTypeIndex<T>());
            if (!m_IsReadOnly)
            {
                chunk.m_Chunk.Versions[column] = chunk.m_Store.GlobalVersion;
            }
            return new Runtime { m_Chunk = new ChunkHandle(chunk), m_Column = column };
        }

        public StructuralChangeRuntime PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
        {
            return new StructuralChangeRuntime { m_StoreId = system.EntityManager.m_Store.Id };
        }

        public struct Runtime
        {
            internal ChunkHandle m_Chunk;
            internal int m_Column;

            public ref T For(int i)
            {
                return ref ((T[])m_Chunk.Chunk.Columns[m_Column])[i];
            }
        }

        public struct StructuralChangeRuntime
        {
            internal int m_StoreId;

            public T For(Entity entity, out T originalComponent)
            {
                originalComponent = EntityStore.FromId(m_StoreId).Ref<T>(entity, TypeManager.GetTypeIndex<T>(), false);
                return originalComponent;
            }

            public void WriteBack(Entity entity, ref T lambdaComponent, ref T originalComponent)
            {
                var store = EntityStore.FromId(m_StoreId);
                if (store.Has(entity, TypeManager.GetTypeIndex<T>()) && !EqualityComparer<T>.Default.Equals(lambdaComponent, originalComponent))
                {
                    store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), true) = lambdaComponent;
                }
            }
        }
    }

    public struct LambdaParameterValueProvider_IComponentData_Tag<T> where T : struct, IComponentData
    {
        public void ScheduleTimeInitialize(ComponentSystemBase system, bool isReadOnly)
        {
        }

        public StructuralChangeRuntime PrepareToExecuteWithStructuralChanges(ComponentSystemBase system, EntityQuery query)
        {
            return default;
        }

        public struct StructuralChangeRuntime
        {
            public T For(Entity entity, ref T tag)
            {
                return tag;
            }
        }
    }
}
