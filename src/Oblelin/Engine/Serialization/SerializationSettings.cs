/*
 * ScriptableObject asset that maps component types to long ids and supplies a codec for each id.
 * The serialized list pairs assembly-qualified type names with ids; after deserialization Refresh
 * rebuilds the lookup maps from it, loading each type by name, and builds the set of ignored
 * types. TryGetComponentCodec prefers a codec registered at runtime through SetCodec, and
 * otherwise creates one lazily from the kind of the type and caches it on the list entry;
 * CreateCodecs does that for every entry in advance.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Serialization.Codecs;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    [CreateAssetMenu(fileName = "SerializationSettings", menuName = "Oblelin/Config/SerializationSettings")]
    public class SerializationSettings : SingletonScriptableObject<SerializationSettings>
    {
        /// <summary>
        /// Unknown types are logged and get -1.
        /// </summary>
        public long GetTypeId(Type type)
        {
            if (!m_typeToIdMap.ContainsKey(type))
            {
                Debug.LogError($"No type id for type {type.AssemblyQualifiedName}");
                return -1;
            }

            return m_typeToIdMap[type];
        }

        public bool IsIgnored(Type type)
        {
            return m_ignoredTypesSet.Contains(type);
        }

        public bool TryGetTypeId(Type type, out long id)
        {
            if (!m_typeToIdMap.ContainsKey(type))
            {
                id = -1;
                return false;
            }

            id = m_typeToIdMap[type];
            return true;
        }
        
        public bool TryGetType(long id, out Type type)
        {
            if (!m_typeIdToIndex.ContainsKey(id))
            {
                type = null;
                return false;
            }

            var index = m_typeIdToIndex[id];
            // The type is loaded again from its stored name on each call rather than taken from
            // the loaded-type map.
            type = Type.GetType(m_types[index].Name);
            return true;
        }

        public void SetCodec(Type type, IComponentCodec componentCodec)
        {
            // The id comes from GetTypeId, so a type missing from the settings is registered under
            // -1.
            SetCodec(GetTypeId(type), componentCodec);
        }


        public void SetCodec(long typeId, IComponentCodec componentCodec)
        {
            // A later registration for the same id replaces the earlier codec.
            if (m_runtimeCodecs.ContainsKey(typeId))
            {
                m_runtimeCodecs[typeId] = componentCodec;
                return;
            }

            m_runtimeCodecs.Add(typeId, componentCodec);
        }
        
        public bool TryGetComponentCodec(long typeId, out IComponentCodec componentCodec)
        {
            // Runtime codecs win over lazily created ones, even for ids not present in the type
            // list.
            if (m_runtimeCodecs.ContainsKey(typeId))
            {
                componentCodec = m_runtimeCodecs[typeId];
                return true;
            }
            
            if (!m_typeIdToIndex.ContainsKey(typeId))
            {
                componentCodec = null;
                return false;
            }

            // Codecs are created lazily and cached on the entry. A type that failed to load has no
            // entry in the type map, so no codec is returned for it.
            var index = m_typeIdToIndex[typeId];
            var typeMeta = m_types[index];

            if (typeMeta.Codec == null)
            {
                if (!m_typeIdToTypeMap.TryGetValue(typeId, out var type))
                {
                    componentCodec = null;
                    return false;
                }

                typeMeta.Codec = CreateCodec(type);
            }

            componentCodec = typeMeta.Codec;
            return true;
        }

        /// <summary>
        /// Keeps concrete types for which GetCodecType finds a codec kind, appending them to
        /// result.
        /// </summary>
        private void AddTypes(Type[] types, List<Type> result)
        {
            for (var i = 0; i < types.Length; i++)
            {
                var type = types[i];

                if (type.IsAbstract || type.IsInterface || GetCodecType(type) == null)
                {
                    continue;
                }

                result.Add(type);
            }
        }

        private Type GetCodecType(Type type)
        {
            // Value-type IComponentData uses ComponentCodec and class-based IComponentData uses
            // ComponentObjectCodec; IComponentData is checked before the buffer and shared kinds.
            if (typeof(IComponentData).IsAssignableFrom(type))
            {
                if (!type.IsClass)
                {
                    return typeof(ComponentCodec<>);
                }

                return typeof(ComponentObjectCodec<>);
            }

            if (typeof(IBufferElementData).IsAssignableFrom(type))
            {
                return typeof(BufferCodec<>);
            }

            if (typeof(ISharedComponentData).IsAssignableFrom(type))
            {
                return typeof(SharedComponentCodec<>);
            }

            // Types of no handled kind give null, which AddTypes uses to skip them.
            return null;
        }

        private void AddType(Type type)
        {
            var id = -1;

            if (!m_typeToIdMap.ContainsKey(type))
            {
                // The new entry's id is the type's hash code; entries added here reach the lookup
                // maps only when Refresh rebuilds them, and a type already in the map adds
                // nothing.
                id = type.GetHashCode();
                m_types.Add(new TypeSerializedData
                {
                    Name = type.AssemblyQualifiedName,
                    Id = id
                });
            }
        }

        [Serializable]
        private class TypeSerializedData
        {
            public string Name;
            public long Id;

            [NonSerialized]
            public IComponentCodec Codec;
        }

        private IComponentCodec CreateCodec(Type type)
        {
            var codecType = GetCodecType(type);

            // A type of no recognized kind falls back to the object codec.
            if (codecType == null)
            {
                // fallback
                codecType = typeof(ComponentObjectCodec<>);
            }

            // The codec is the generic codec type closed over the component type and created
            // through its parameterless constructor.
            return (IComponentCodec)Activator.CreateInstance(codecType.MakeGenericType(type));
        }

        private void Refresh()
        {
            if (m_types == null)
            {
                return;
            }

            // All maps are cleared first so a repeated Refresh reflects only the current lists.
            m_typeToIdMap.Clear();
            m_typeIdToTypeMap.Clear();
            m_typeIdToIndex.Clear();
            m_invalidTypes.Clear();
            m_ignoredTypesSet.Clear();

            for (int i = 0; i < m_types.Count; i++)
            {
                var typeMeta = m_types[i];

                var typeFullName = typeMeta.Name;
                var id = typeMeta.Id;

                // For a duplicate id the first entry wins; later ones are logged and left out of
                // every map.
                if (m_typeIdToIndex.ContainsKey(id))
                {
                    Debug.LogError($"Type dublicate Id. ${typeFullName} ${m_typeIdToTypeMap[id].AssemblyQualifiedName}");
                    continue;
                }

                // The id is indexed before the type load is tried, so an entry whose type fails to
                // load still has an index but no type, and is recorded as invalid.
                m_typeIdToIndex.Add(id, i);

                try
                {
                    var type = Type.GetType(typeFullName, true);

                    m_typeToIdMap.Add(type, id);
                    m_typeIdToTypeMap.Add(id, type);
                }
                catch (Exception e)
                {
                    m_invalidTypes.Add(new InvalidTypeMeta(typeFullName, id));

                    Debug.LogException(e);
                }
            }

            for (int i = 0; i < m_ignoredTypes.Count; i++)
            {
                var typeFullName = m_ignoredTypes[i].Name;
                
                try
                {
                    // An ignored type that cannot be loaded is logged and left out of the set.
                    var type = Type.GetType(typeFullName, true);

                    m_ignoredTypesSet.Add(type);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        protected override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();

            Refresh();
        }

        public void CreateCodecs()
        {
            for (int i = 0; i < m_types.Count; i++)
            {
                var typeMeta = m_types[i];
                // Calling TryGetComponentCodec for each entry fills the per-entry codec cache
                // ahead of use.
                TryGetComponentCodec(typeMeta.Id, out _);
            }
        }

        [SerializeField]
        private List<TypeSerializedData> m_types;

        /// <summary>
        /// Type to id, used when encoding.
        /// </summary>
        private Dictionary<Type, long> m_typeToIdMap = new Dictionary<Type, long>();
        private Dictionary<long, Type> m_typeIdToTypeMap = new Dictionary<long, Type>();
        /// <summary>
        /// Id to position in m_types, where the cached codec lives.
        /// </summary>
        private Dictionary<long, int> m_typeIdToIndex = new Dictionary<long, int>();
        
        // Ignored types
        [SerializeField]
        private List<IgnoredTypeData> m_ignoredTypes;
        private HashSet<Type> m_ignoredTypesSet = new();
        
        // Codecs
        private Dictionary<long, IComponentCodec> m_runtimeCodecs = new Dictionary<long, IComponentCodec>();

        // Invalid
        private List<InvalidTypeMeta> m_invalidTypes = new List<InvalidTypeMeta>();

        /// <summary>
        /// Records the name and id of an entry whose type could not be loaded.
        /// </summary>
        private class InvalidTypeMeta
        {
            public InvalidTypeMeta(string name, long id)
            {
                m_name = name;
                m_id = id;
            }

            private string m_name;
            private long m_id;
            private Type m_replaceType;
        }

        [Serializable]
        private class IgnoredTypeData
        {
            public string Name;
        }
    }
}
