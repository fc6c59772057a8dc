// Stand-in for Unity.Serialization.Json.JsonSerializationParameters: options of one JSON write or read.
using System;
using System.Collections.Generic;
using Unity.Serialization.Json.Adapters;

namespace Unity.Serialization.Json
{
    /// <summary>
    /// Unity's library reads Simplified and RequiresThreadSafety, but nothing in this stub reads
    /// either one.
    /// </summary>
    public struct JsonSerializationParameters
    {
        public bool Minified;
        public bool Simplified;
        public int InitialCapacity;
        public bool DisableSerializedReferences;
        public bool RequiresThreadSafety;
        public bool DisableRootAdapters;
        public Type SerializedType;
        public List<IJsonAdapter> UserDefinedAdapters;
    }
}
