// Stand-in for Unity.Entities.TypeManager: gives every component type an index and knows how it is stored.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Unity.Entities
{
    public static class TypeManager
    {
        internal enum Kind
        {
            Data,
            Buffer,
            Shared,
            Managed
        }

        internal sealed class Info
        {
            public int Index;
            public Type Type;
            public Kind Kind;
            public bool IsSystemState;
            public bool IsZeroSized;
            public Type ColumnType;
            public Func<BufferStorage> NewBuffer;
            public Func<object> NewObject;
        }

        static readonly List<Info> s_Infos = new List<Info> { new Info() };
        static readonly Dictionary<Type, int> s_Indices = new Dictionary<Type, int>();

        static class Cache<T>
        {
            public static readonly int Index = GetTypeIndex(typeof(T));
        }

        public static int GetTypeIndex<T>()
        {
            return Cache<T>.Index;
        }

        /// <summary>
        /// A type that is not yet known gets registered on its first request, and a null type gives
        /// zero.
        /// </summary>
        public static int GetTypeIndex(Type type)
        {
            if (type == null)
            {
                return 0;
            }
            lock (s_Infos)
            {
                if (s_Indices.TryGetValue(type, out var index))
                {
                    return index;
                }
                // The index is the list position, with zero taken by the blank entry, while a
                // Unity type index also carries flag bits for buffer, zero-sized, system-state and
                // managed types.
                var info = new Info { Index = s_Infos.Count, Type = type };
                if (typeof(IBufferElementData).IsAssignableFrom(type))
                {
                    info.Kind = Kind.Buffer;
                    info.ColumnType = typeof(BufferStorage);
                    info.NewBuffer = () => new BufferStorage();
                }
                else if (typeof(ISharedComponentData).IsAssignableFrom(type))
                {
                    info.Kind = Kind.Shared;
                }
                else if (!type.IsValueType)
                {
                    info.Kind = Kind.Managed;
                    info.ColumnType = typeof(object);
                    if (typeof(IComponentData).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        info.NewObject = () => Activator.CreateInstance(type);
                    }
                }
                else
                {
                    info.Kind = Kind.Data;
                    info.ColumnType = type;
                    info.IsZeroSized = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length == 0;
                }
                info.IsSystemState = typeof(ISystemStateComponentData).IsAssignableFrom(type)
                    || typeof(ISystemStateBufferElementData).IsAssignableFrom(type)
                    || typeof(ISystemStateSharedComponentData).IsAssignableFrom(type);
                s_Infos.Add(info);
                s_Indices.Add(type, info.Index);
                return info.Index;
            }
        }

        public static Type GetType(int typeIndex)
        {
            return GetInfo(typeIndex).Type;
        }

        internal static Info GetInfo(int typeIndex)
        {
            lock (s_Infos)
            {
                return s_Infos[typeIndex];
            }
        }
    }
}
