// Stand-in for a Unity.Entities archetype: one set of component types and the chunks holding its entities.
using System;
using System.Collections.Generic;

namespace Unity.Entities
{
    internal sealed class Archetype
    {
        public readonly int[] Types;
        public readonly int[] ColumnTypes;
        public readonly int[] SharedTypes;
        public readonly List<Chunk> Chunks = new List<Chunk>();
        public readonly bool HasSystemState;
        public readonly bool IsCleanup;
        readonly Dictionary<int, int> m_Columns = new Dictionary<int, int>();
        readonly Dictionary<int, int> m_Shared = new Dictionary<int, int>();

        public Archetype(int[] sortedTypes)
        {
            Types = sortedTypes;
            var columns = new List<int>();
            var shared = new List<int>();
            foreach (var type in sortedTypes)
            {
                var info = TypeManager.GetInfo(type);
                HasSystemState |= info.IsSystemState;
                if (info.Kind == TypeManager.Kind.Shared)
                {
                    m_Shared[type] = shared.Count;
                    shared.Add(type);
                }
                else
                {
                    m_Columns[type] = columns.Count;
                    columns.Add(type);
                }
            }
            ColumnTypes = columns.ToArray();
            SharedTypes = shared.ToArray();
            IsCleanup = Has(TypeManager.GetTypeIndex<CleanupEntity>());
        }

        public bool Has(int typeIndex)
        {
            return Array.BinarySearch(Types, typeIndex) >= 0;
        }

        public int ColumnOf(int typeIndex)
        {
            return m_Columns.TryGetValue(typeIndex, out var column) ? column : -1;
        }

        public int SharedSlotOf(int typeIndex)
        {
            return m_Shared.TryGetValue(typeIndex, out var slot) ? slot : -1;
        }
    }

    internal sealed class Chunk
    {
        /// <summary>
        /// Every chunk holds 128 entities in this stub, whatever the components' sizes; Unity
        /// derives a chunk's capacity from its fixed byte size and the archetype's component sizes.
        /// </summary>
        public const int Capacity = 128;

        public readonly int Id;
        public readonly Archetype Archetype;
        public readonly int[] SharedIndices;
        public readonly Entity[] Entities = new Entity[Capacity];
        public readonly Array[] Columns;
        public readonly uint[] Versions;
        public int Count;

        public Chunk(Archetype archetype, int[] sharedIndices, int id)
        {
            Id = id;
            Archetype = archetype;
            SharedIndices = sharedIndices;
            Columns = new Array[archetype.ColumnTypes.Length];
            Versions = new uint[Columns.Length];
            for (var i = 0; i < Columns.Length; i++)
            {
                Columns[i] = Array.CreateInstance(TypeManager.GetInfo(archetype.ColumnTypes[i]).ColumnType, Capacity);
            }
        }

        public bool DidChange(int typeIndex, uint version)
        {
            var column = Archetype.ColumnOf(typeIndex);
            return column >= 0 && (version == 0 || (int)(Versions[column] - version) > 0);
        }
    }

    internal struct CleanupEntity : IComponentData
    {
    }
}
