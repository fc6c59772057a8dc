// Stand-in for the storage behind Unity.Entities.EntityManager: entity slots, archetypes, chunks and shared values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Unity.Entities
{
    internal sealed class EntityStore
    {
        static readonly Dictionary<int, EntityStore> s_Stores = new Dictionary<int, EntityStore>();
        static int s_NextId;
        public readonly int Id;
        public readonly World World;
        public readonly Dictionary<int, Chunk> ChunksById = new Dictionary<int, Chunk>();
        int m_NextChunkId;
        public readonly List<Archetype> Archetypes = new List<Archetype>();
        public readonly List<object> SharedValues = new List<object> { null };
        public uint GlobalVersion = 1;
        public bool IsCreated = true;
        public int RefIterations;
        Chunk[] m_Chunks = new Chunk[256];
        int[] m_Slots = new int[256];
        int[] m_Versions = new int[256];
        int m_Next = 1;
        readonly Stack<int> m_Free = new Stack<int>();
        readonly Dictionary<string, Archetype> m_Archetypes = new Dictionary<string, Archetype>();
        readonly Dictionary<object, int> m_SharedIndices = new Dictionary<object, int>();
        readonly Dictionary<Type, object> m_SharedDefaults = new Dictionary<Type, object>();

        public EntityStore(World world)
        {
            World = world;
            lock (s_Stores)
            {
                Id = ++s_NextId;
                s_Stores.Add(Id, this);
            }
        }

        public static EntityStore FromId(int id)
        {
            lock (s_Stores)
            {
                return s_Stores.TryGetValue(id, out var store) ? store : throw new InvalidOperationException("The world of this accessor has been disposed.");
            }
        }

        public void Dispose()
        {
            IsCreated = false;
            lock (s_Stores)
            {
                s_Stores.Remove(Id);
            }
        }

        public Archetype GetArchetype(IEnumerable<int> types)
        {
            var sorted = types.Where(t => t != 0).Distinct().OrderBy(t => t).ToArray();
            var key = string.Join(",", sorted);
            if (!m_Archetypes.TryGetValue(key, out var archetype))
            {
                archetype = new Archetype(sorted);
                m_Archetypes.Add(key, archetype);
                Archetypes.Add(archetype);
            }
            return archetype;
        }

        public bool Exists(Entity entity)
        {
            return entity.Index > 0 && entity.Index < m_Next && m_Versions[entity.Index] == entity.Version && m_Chunks[entity.Index] != null;
        }

        public Chunk ChunkOf(Entity entity, out int slot)
        {
            if (!Exists(entity))
            {
                throw new ArgumentException($"{entity} does not exist in world {World?.Name}.");
            }
            slot = m_Slots[entity.Index];
            return m_Chunks[entity.Index];
        }

        public bool Has(Entity entity, int typeIndex)
        {
            return Exists(entity) && m_Chunks[entity.Index].Archetype.Has(typeIndex);
        }

        public int ColumnOf(Entity entity, int typeIndex, out Chunk chunk, out int slot)
        {
            chunk = ChunkOf(entity, out slot);
            var column = chunk.Archetype.ColumnOf(typeIndex);
            if (column < 0)
            {
                throw new ArgumentException($"A component with type:{TypeManager.GetType(typeIndex)?.Name} has not been added to the entity {entity}.");
            }
            return column;
        }

        public ref T Ref<T>(Entity entity, int typeIndex, bool write)
        {
            var column = ColumnOf(entity, typeIndex, out var chunk, out var slot);
            if (write)
            {
                chunk.Versions[column] = GlobalVersion;
            }
            return ref ((T[])chunk.Columns[column])[slot];
        }

        public object GetObject(Entity entity, int typeIndex)
        {
            var column = ColumnOf(entity, typeIndex, out var chunk, out var slot);
            return chunk.Columns[column].GetValue(slot);
        }

        public void SetObject(Entity entity, int typeIndex, object value)
        {
            var column = ColumnOf(entity, typeIndex, out var chunk, out var slot);
            chunk.Versions[column] = GlobalVersion;
            chunk.Columns[column].SetValue(value, slot);
        }

        public BufferStorage Buffer<T>(Entity entity, bool write) where T : struct
        {
            return Ref<BufferStorage>(entity, TypeManager.GetTypeIndex<T>(), write);
        }

        public Entity Create(Archetype archetype, int[] shared = null)
        {
            int index;
            if (m_Free.Count > 0)
            {
                index = m_Free.Pop();
            }
            else
            {
                index = m_Next++;
                if (index >= m_Chunks.Length)
                {
                    Array.Resize(ref m_Chunks, index * 2);
                    Array.Resize(ref m_Slots, index * 2);
                    Array.Resize(ref m_Versions, index * 2);
                }
                m_Versions[index] = 1;
            }
            var entity = new Entity { Index = index, Version = m_Versions[index] };
            Place(entity, archetype, shared ?? new int[archetype.SharedTypes.Length], out _);
            return entity;
        }

        void CheckStructuralChange()
        {
            if (RefIterations > 0)
            {
                throw new InvalidOperationException("Structural changes are not allowed inside Entities.ForEach without WithStructuralChanges(); use an EntityCommandBuffer.");
            }
        }

        int Place(Entity entity, Archetype archetype, int[] shared, out Chunk chunk)
        {
            CheckStructuralChange();
            chunk = archetype.Chunks.FirstOrDefault(c => c.Count < Chunk.Capacity && c.SharedIndices.SequenceEqual(shared));
            if (chunk == null)
            {
                chunk = new Chunk(archetype, shared, ++m_NextChunkId);
                archetype.Chunks.Add(chunk);
                ChunksById.Add(chunk.Id, chunk);
            }
            var slot = chunk.Count++;
            chunk.Entities[slot] = entity;
            for (var c = 0; c < chunk.Columns.Length; c++)
            {
                chunk.Versions[c] = GlobalVersion;
                var info = TypeManager.GetInfo(archetype.ColumnTypes[c]);
                if (info.NewBuffer != null)
                {
                    chunk.Columns[c].SetValue(info.NewBuffer(), slot);
                }
                else if (info.NewObject != null)
                {
                    chunk.Columns[c].SetValue(info.NewObject(), slot);
                }
            }
            m_Chunks[entity.Index] = chunk;
            m_Slots[entity.Index] = slot;
            return slot;
        }

        void Unplace(Chunk chunk, int slot)
        {
            CheckStructuralChange();
            var last = --chunk.Count;
            if (slot != last)
            {
                var moved = chunk.Entities[last];
                chunk.Entities[slot] = moved;
                foreach (var column in chunk.Columns)
                {
                    Array.Copy(column, last, column, slot, 1);
                }
                m_Slots[moved.Index] = slot;
            }
            chunk.Entities[last] = default;
            foreach (var column in chunk.Columns)
            {
                Array.Clear(column, last, 1);
            }
            if (chunk.Count == 0)
            {
                chunk.Archetype.Chunks.Remove(chunk);
                ChunksById.Remove(chunk.Id);
            }
        }

        public void Move(Entity entity, Archetype to, int[] shared)
        {
            var from = ChunkOf(entity, out var slot);
            if (from.Archetype == to && from.SharedIndices.SequenceEqual(shared))
            {
                return;
            }
            var toSlot = Place(entity, to, shared, out var toChunk);
            for (var c = 0; c < to.ColumnTypes.Length; c++)
            {
                var column = from.Archetype.ColumnOf(to.ColumnTypes[c]);
                if (column >= 0)
                {
                    Array.Copy(from.Columns[column], slot, toChunk.Columns[c], toSlot, 1);
                }
            }
            Unplace(from, slot);
            if (to.IsCleanup && !to.HasSystemState)
            {
                Unplace(toChunk, toSlot);
                Free(entity);
            }
        }

        public int[] SharedFor(Archetype to, Chunk from, int typeIndex = 0, int valueIndex = 0)
        {
            var shared = new int[to.SharedTypes.Length];
            for (var i = 0; i < shared.Length; i++)
            {
                var type = to.SharedTypes[i];
                var slot = from.Archetype.SharedSlotOf(type);
                shared[i] = type == typeIndex ? valueIndex : slot >= 0 ? from.SharedIndices[slot] : 0;
            }
            return shared;
        }

        public bool AddType(Entity entity, int typeIndex, int sharedIndex = 0)
        {
            var chunk = ChunkOf(entity, out _);
            if (chunk.Archetype.Has(typeIndex))
            {
                return false;
            }
            var to = GetArchetype(chunk.Archetype.Types.Append(typeIndex));
            Move(entity, to, SharedFor(to, chunk, typeIndex, sharedIndex));
            return true;
        }

        public bool RemoveType(Entity entity, int typeIndex)
        {
            if (!Has(entity, typeIndex))
            {
                return false;
            }
            var chunk = ChunkOf(entity, out _);
            var to = GetArchetype(chunk.Archetype.Types.Where(t => t != typeIndex));
            Move(entity, to, SharedFor(to, chunk));
            return true;
        }

        public void SetShared(Entity entity, int typeIndex, int sharedIndex)
        {
            var chunk = ChunkOf(entity, out _);
            if (chunk.Archetype.SharedSlotOf(typeIndex) < 0)
            {
                throw new ArgumentException($"A component with type:{TypeManager.GetType(typeIndex).Name} has not been added to the entity {entity}.");
            }
            Move(entity, chunk.Archetype, SharedFor(chunk.Archetype, chunk, typeIndex, sharedIndex));
        }

        public void Destroy(Entity entity)
        {
            if (!Exists(entity))
            {
                return;
            }
            var chunk = ChunkOf(entity, out var slot);
            var archetype = chunk.Archetype;
            if (archetype.HasSystemState)
            {
                var kept = archetype.Types.Where(t => TypeManager.GetInfo(t).IsSystemState).Append(TypeManager.GetTypeIndex<CleanupEntity>());
                var to = GetArchetype(kept);
                Move(entity, to, SharedFor(to, chunk));
                return;
            }
            Unplace(chunk, slot);
            Free(entity);
        }

        void Free(Entity entity)
        {
            m_Chunks[entity.Index] = null;
            m_Versions[entity.Index]++;
            m_Free.Push(entity.Index);
        }

        public int SharedIndexOf(object value, bool add)
        {
            if (value == null)
            {
                return 0;
            }
            var type = value.GetType();
            if (!m_SharedDefaults.TryGetValue(type, out var fallback))
            {
                fallback = Activator.CreateInstance(type);
                m_SharedDefaults.Add(type, fallback);
            }
            if (value.Equals(fallback))
            {
                return 0;
            }
            if (!m_SharedIndices.TryGetValue(value, out var index))
            {
                if (!add)
                {
                    return -1;
                }
                index = SharedValues.Count;
                SharedValues.Add(value);
                m_SharedIndices.Add(value, index);
            }
            return index;
        }

        public T GetShared<T>(Entity entity)
        {
            var chunk = ChunkOf(entity, out _);
            var slot = chunk.Archetype.SharedSlotOf(TypeManager.GetTypeIndex<T>());
            if (slot < 0)
            {
                throw new ArgumentException($"A component with type:{typeof(T).Name} has not been added to the entity {entity}.");
            }
            return SharedValues[chunk.SharedIndices[slot]] is T value ? value : default;
        }

        public IEnumerable<Entity> AllEntities()
        {
            return Archetypes.SelectMany(a => a.Chunks).SelectMany(c => c.Entities.Take(c.Count)).ToList();
        }
    }
}
