// Stand-in for Unity.Entities.EntityQuery: finds the chunks and entities matching a set of component types, with filters.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;

namespace Unity.Entities
{
    public class EntityQuery : IDisposable
    {
        internal EntityStore m_Store;
        internal ComponentSystemBase m_System;
        internal EntityQueryDesc[] m_Descs;
        readonly List<(int Type, object Value)> m_SharedFilter = new List<(int, object)>();
        readonly List<int> m_ChangeFilter = new List<int>();
        readonly List<Archetype> m_Matching = new List<Archetype>();
        int m_ArchetypesSeen;

        internal EntityQuery(EntityStore store, ComponentSystemBase system, EntityQueryDesc[] descs)
        {
            m_Store = store;
            m_System = system;
            m_Descs = descs;
        }

        public bool IsCreated => m_Store != null && m_Store.IsCreated;

        public bool IsEmpty => !Chunks(true).Any();

        public bool IsEmptyIgnoreFilter => !Chunks(false).Any();

        internal bool Matches(Archetype archetype)
        {
            return m_Descs.Any(d => d.Matches(archetype));
        }

        internal IEnumerable<Chunk> Chunks(bool filtered)
        {
            var archetypes = m_Store.Archetypes;
            for (; m_ArchetypesSeen < archetypes.Count; m_ArchetypesSeen++)
            {
                if (Matches(archetypes[m_ArchetypesSeen]))
                {
                    m_Matching.Add(archetypes[m_ArchetypesSeen]);
                }
            }
            var chunks = m_Matching.SelectMany(a => a.Chunks);
            return filtered ? chunks.Where(c => PassesFilter(c, m_SharedFilter, m_ChangeFilter)).ToList() : chunks.ToList();
        }

        internal bool PassesFilter(Chunk chunk, List<(int Type, object Value)> shared, List<int> changed)
        {
            foreach (var (type, value) in shared)
            {
                var slot = chunk.Archetype.SharedSlotOf(type);
                if (slot < 0 || chunk.SharedIndices[slot] != m_Store.SharedIndexOf(value, false))
                {
                    return false;
                }
            }
            var version = m_System?.LastSystemVersion ?? 0;
            return changed.Count == 0 || changed.Any(t => chunk.DidChange(t, version));
        }

        internal List<Entity> Entities(bool filtered)
        {
            return Chunks(filtered).SelectMany(c => c.Entities.Take(c.Count)).ToList();
        }

        public int CalculateEntityCount()
        {
            return Chunks(true).Sum(c => c.Count);
        }

        public int CalculateChunkCount()
        {
            return Chunks(true).Count();
        }

        /// <summary>
        /// The allocator argument is ignored here, as in the two array methods below, whereas Unity
        /// allocates the returned array with it.
        /// </summary>
        public NativeArray<Entity> ToEntityArray(Allocator allocator)
        {
            return new NativeArray<Entity> { m_Buffer = Entities(true).ToArray() };
        }

        /// <summary>
        /// Allocator ignored here too, unlike Unity.
        /// </summary>
        public NativeArray<ArchetypeChunk> CreateArchetypeChunkArray(Allocator allocator)
        {
            return new NativeArray<ArchetypeChunk> { m_Buffer = Chunks(true).Select(c => new ArchetypeChunk(m_Store, c)).ToArray() };
        }

        /// <summary>
        /// Allocator ignored here too, unlike Unity.
        /// </summary>
        public NativeArray<T> ToComponentDataArray<T>(Allocator allocator) where T : struct, IComponentData
        {
            var typeIndex = TypeManager.GetTypeIndex<T>();
            var values = new List<T>();
            foreach (var chunk in Chunks(true))
            {
                values.AddRange(((T[])chunk.Columns[chunk.Archetype.ColumnOf(typeIndex)]).Take(chunk.Count));
            }
            return new NativeArray<T> { m_Buffer = values.ToArray() };
        }

        public Entity GetSingletonEntity()
        {
            var entities = Entities(true);
            if (entities.Count != 1)
            {
                throw new InvalidOperationException($"GetSingletonEntity() requires that exactly one entity exists that matches this query, but there are {entities.Count}.");
            }
            return entities[0];
        }

        public T GetSingleton<T>() where T : struct, IComponentData
        {
            return new EntityManager(m_Store).GetComponentData<T>(GetSingletonEntity());
        }

        public void SetSharedComponentFilter<T>(T sharedComponent) where T : struct, ISharedComponentData
        {
            ResetFilter();
            AddSharedComponentFilter(sharedComponent);
        }

        public void AddSharedComponentFilter<T>(T sharedComponent) where T : struct, ISharedComponentData
        {
            m_SharedFilter.Add((TypeManager.GetTypeIndex<T>(), sharedComponent));
        }

        public void SetChangedVersionFilter(ComponentType componentType)
        {
            SetChangedVersionFilter(new[] { componentType });
        }

        public void SetChangedVersionFilter(ComponentType[] componentType)
        {
            ResetFilter();
            foreach (var type in componentType)
            {
                AddChangedVersionFilter(type);
            }
        }

        public void AddChangedVersionFilter(ComponentType componentType)
        {
            m_ChangeFilter.Add(componentType.TypeIndex);
        }

        public void ResetFilter()
        {
            m_SharedFilter.Clear();
            m_ChangeFilter.Clear();
        }

        public EntityQueryMask GetEntityQueryMask()
        {
            return new EntityQueryMask(this);
        }

        public void Dispose()
        {
            m_System?.m_Queries.Remove(this);
        }
    }
}
