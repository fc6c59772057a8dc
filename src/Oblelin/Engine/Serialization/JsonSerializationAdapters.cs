/*
 * Converts two engine types to and from plain JSON strings for Unity.Serialization: an
 * AssetReference is written as its AssetGUID, and a ConfigId as its string form, which is parsed
 * back as a Guid. ConfigIdAdapter registers itself as a global adapter when the runtime loads.
 */
using System;
using Oblelin.Engine.Database;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Oblelin.Engine.Serialization
{
    public class AssetReferenceAdapter : IJsonAdapter<AssetReference>
    {
        public void Serialize(JsonStringBuffer writer, AssetReference value)
        {
            writer.WriteEncodedJsonString(value.AssetGUID);
        }

        public AssetReference Deserialize(SerializedValueView view)
        {
            return new AssetReference(view.AsStringView().ToString());
        }
    }
    
    public class ConfigIdAdapter : IJsonAdapter<ConfigId>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void StaticRegister()
        {
            JsonSerialization.AddGlobalAdapter(new ConfigIdAdapter());
        }
        
        public void Serialize(JsonStringBuffer writer, ConfigId value)
        {
            writer.WriteEncodedJsonString(value.ToString());
        }

        public ConfigId Deserialize(SerializedValueView view)
        {
            // Throws FormatException unless the stored text is a Guid string, so the string
            // written by Serialize must parse as a Guid for the round trip to work.
            return ConfigId.Create(new Guid(view.AsStringView().ToString()));
        }
    }
}
