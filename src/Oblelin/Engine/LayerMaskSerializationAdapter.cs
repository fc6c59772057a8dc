using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine
{
    /// <summary>
    /// Tells the Unity Serializer how to serialize LayerMasks.
    /// LayerMasks are a special type that wraps int
    /// </summary>
    public class LayerMaskSerializationAdapter : IJsonAdapter<LayerMask>
    {
        [RuntimeInitializeOnLoadMethod]
        static void StaticRegister() => JsonSerialization.AddGlobalAdapter(new LayerMaskSerializationAdapter());

        public LayerMask Deserialize(SerializedValueView view)
        {
            
            // Stored as the plain int mask value, the same value Serialize writes.
            return (LayerMask)view.AsInt32();
        }

        public void Serialize(JsonStringBuffer writer, LayerMask value)
        {
            writer.Write((int)value);
        }
    }
}
